/*
 * Scoring helpers for key validation in KeyManagerCheck.
 */
using System;

namespace AbLiteRegistration.Logic
{
    public class KeyManager
    {

        /// <summary>
        /// Sums each character's offset from 'A', so "AZ" gives 25; totals under 10, even from an
        /// empty string, become 50.
        /// </summary>
        public static int GetQuersumme(string s)
        {
            int result = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                int value = c - 65;
                result += value;
            }

            if (result < 10) 
            {
                result = 50;
            }
            return result;
        }



        /// <summary>
        /// Separators score 0; other letters score four times their offset from 'A', so 'C' gives
        /// 8.
        /// </summary>
        public static int GetValueOfChar(char ch)
        {
            if (ch == 'i' || ch == 'I')
            {
                return 1;
            }
            else if (ch >= '1' && ch <= '9' || ch == '0')
            {
                return Int32.Parse(ch + "");
            }
            else if (ch == '-' || ch == ' ' || ch == '_')
            {
                return 0;
            }
            else
            {
                return (ch - 65) * 4;
            }
        }
    }
}
