/*
 * Estimates password strength in bits as length times log2 of a pool size. The pool adds 10 for
 * digits, 26 for each letter case and 31 for other characters, each counted once if any character
 * of that kind appears. Characters are classified by regexes. SecureString input is copied to a
 * char array, scanned into CharsetStruct flags, and the array is then zeroed.
 * SecureBitStrengthWatcher keeps one CharsetEnum per password character at matching positions, so
 * callers must mirror every append, insert and removal in the same order as on the secured text.
 */
using System.Security;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace LanraTro.BitStrength
{
    public enum CharsetEnum
    {
        None,
        IsNumber,
        IsLowerCaseCharacter,
        IsUpperCaseCharacter,
        IsPunctuation
    }

    public class BitStrength
    {
        /// <summary>
        /// Sums the pool from the flags and rounds length * log2(pool); for example, length 8 with
        /// lowercase and digits gives a pool of 36 and 8 * 5.17 = 41.36, which rounds to 41.
        /// </summary>
        public static int GetBitStrength(int length, bool containsNumbers, bool containsLowerCase, bool containsUpperCase, bool containsSpecialChars)
        {
            int passwordLength = length;
            int charset = 0;

            if (containsNumbers)
            {
                charset = charset + 10;
            }
            if (containsLowerCase)
            {
                charset = charset + 26;
            }
            if (containsUpperCase)
            {
                charset = charset + 26;
            }
            if (containsSpecialChars)
            {
                charset = charset + 31;
            }
            // log(charset^length)/log(2) equals length * log2(charset). A charset of 0 gives 0 bits.
            double entropy = charset > 0 ? System.Math.Log(System.Math.Pow(charset, passwordLength)) / System.Math.Log(2) : 0;
            return (int)System.Math.Round(entropy, 0);
        }

        public static int GetBitStrength(SecureString password)
        {
            int length = password.Length;

            int charset = GetCharsetOfSecureString(password);

            return GetBitStrength(charset, length);
        }

        /// <summary>
        /// The pool size comes first here, while the first overload takes the length first; the
        /// SecureString and watcher paths both pass (pool, length) in that order.
        /// </summary>
        public static int GetBitStrength(int charSet, int passSize)
        {
            double entropy = 0;
            if (charSet > 0)
            {
                entropy = System.Math.Log(System.Math.Pow(charSet, passSize)) / System.Math.Log(2);
            }

            return (int)System.Math.Round(entropy, 0);
        } 

        /// <summary>
        /// Later checks overwrite earlier ones. Non-word characters and '_' end as IsPunctuation,
        /// and a character that no check matches, such as 'é' (a word character outside a-z), stays
        /// None.
        /// </summary>
        public static CharsetEnum GetCharsetEnumOfChar(char c)
        {
            CharsetEnum retVal = CharsetEnum.None;

            retVal = IsNumber(c) ? CharsetEnum.IsNumber : retVal;
            retVal = IsLowerCaseChar(c) ? CharsetEnum.IsLowerCaseCharacter : retVal;
            retVal = IsUpperCaseChar(c) ? CharsetEnum.IsUpperCaseCharacter : retVal;
            retVal = IsPunctuation(c) ? CharsetEnum.IsPunctuation : retVal;

            return retVal;
        }

        public static CharsetStruct GetCharsetStructOfSecureString(SecureString password)
        {
            CharsetStruct charsetStruct = new CharsetStruct();

            char[] passwordChars = SecureTextBoxHelper.GetCharArrayOfSecureString(password);

            foreach (char c in passwordChars)
            {
                // The OR keeps a flag set once any earlier character set it.
                charsetStruct.hasNumber = IsNumber(c) || charsetStruct.hasNumber;
                charsetStruct.hasLowerCaseCharacter = IsLowerCaseChar(c) || charsetStruct.hasLowerCaseCharacter;
                charsetStruct.hasUpperCaseCharacter = IsUpperCaseChar(c) || charsetStruct.hasUpperCaseCharacter;
                charsetStruct.hasPunctuation = IsPunctuation(c) || charsetStruct.hasPunctuation;
            }

            // The variable could have hold the password, so let's clear it
            System.Array.Clear(passwordChars, 0, password.Length);

            return charsetStruct;
        }

        public static int GetCharsetOfSecureString(SecureString password)
        {
            CharsetStruct charsetStruct = GetCharsetStructOfSecureString(password);

            int charset = GetCharsetPerCharacter(charsetStruct);

            return charset;
        }

        public static int GetCharsetPerCharacter(CharsetStruct charsetStruct)
        {
            // These are the same weights as the first GetBitStrength overload, so both paths give
            // equal results for the same classes.
            int charset = (charsetStruct.hasNumber ? 10 : 0) + 
                          (charsetStruct.hasLowerCaseCharacter ? 26 : 0) + 
                          (charsetStruct.hasUpperCaseCharacter ? 26 : 0) +
                          (charsetStruct.hasPunctuation ? 31 : 0);
            return charset;
        }

        public static bool IsNumber(char c)
        {
            Regex regEx = new Regex(@"[\d]");
            return regEx.IsMatch(c.ToString());
        }

        public static bool IsLowerCaseChar(char c)
        {
            Regex regEx = new Regex(@"[a-z]");
            return regEx.IsMatch(c.ToString());
        }

        public static bool IsUpperCaseChar(char c)
        {
            Regex regEx = new Regex(@"[A-Z]");
            return regEx.IsMatch(c.ToString());
        }

        public static bool IsPunctuation(char c)
        {
            // The class matches any non-word character, a literal '|' (already covered by \W) or
            // '_', which \W would otherwise miss.
            Regex regEx = new Regex(@"[\W|_]");
            return regEx.IsMatch(c.ToString());
        }
    }


    public class SecureBitStrengthWatcher : BitStrength
    {
        /// <summary>
        /// Entries follow the positions of the password's characters. None entries still count
        /// toward the length but add nothing to the pool.
        /// </summary>
        private List<CharsetEnum> charSetList = new List<CharsetEnum>();

        public void AppendChar(char c)
        {
            CharsetEnum charSet = BitStrength.GetCharsetEnumOfChar(c);
            charSetList.Add(charSet);
        }

        /// <summary>
        /// The index must lie between 0 and Count, as List.Insert requires, so it must match the
        /// edit position in the secured text.
        /// </summary>
        public void InsertAt(int index, char c)
        {
            CharsetEnum charSet = BitStrength.GetCharsetEnumOfChar(c);
            charSetList.Insert(index, charSet);
        }

        public void RemoveAt(int index)
        {
            charSetList.RemoveAt(index);
        }

        /// <summary>
        /// Does nothing on an empty list, unlike RemoveAt, which needs a valid index.
        /// </summary>
        public void RemoveLast()
        {
            if (charSetList.Count > 0)
                charSetList.RemoveAt(charSetList.Count - 1);
        }

        public void Clear()
        {
            charSetList.Clear();
        }

        public int GetBitStrength()
        {
            CharsetStruct charsetStruct = GetCharsetStruct();
            int charset = GetCharsetPerCharacter(charsetStruct);

            // Count is used as the length, so every tracked character counts, including None ones.
            return GetBitStrength(charset, charSetList.Count);
        }

        private CharsetStruct GetCharsetStruct()
        {
            CharsetStruct charsetStruct = new CharsetStruct();

            foreach (CharsetEnum charsetEnum in charSetList)
            {
                charsetStruct.AddCharsetEnum(charsetEnum);
            }

            return charsetStruct;
        }

    }
}
