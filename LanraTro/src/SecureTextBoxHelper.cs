/*
 * Copies a SecureString's characters into managed memory, either as a char array or as a string
 * built from that array. Both go through a BSTR that is zeroed and freed before the method
 * returns.
 */
using System;
using System.Linq;
using System.Text;
using System.Security;
using System.Runtime.InteropServices;

namespace LanraTro
{
    /// <summary>
    /// Helper Class for SecureString handling
    /// </summary>
    public static class SecureTextBoxHelper
    {
        /// <summary>
        /// Get a string representation of a secure string.
        /// </summary>
        /// <param name="secureString">The secure String</param>
        /// <returns></returns>
        public static string UnencryptSecureString(SecureString secureString)
        {
            StringBuilder sb = new StringBuilder(); 
            // An empty SecureString yields an empty array and therefore an empty string.
            char[] cArray = GetCharArrayOfSecureString(secureString);
            foreach (char c in cArray)
            {
                sb.Append(c);
            }
            return sb.ToString();
        }

        public static char[] GetCharArrayOfSecureString(SecureString secureString)
        {
            // Sized from Length so the copy reads exactly that many chars. The caller receives the
            // plain characters; SetSecureString clears its array after use.
            char[] cArray = new Char[secureString.Length];
            IntPtr PtrTo = IntPtr.Zero;
            try
            {
                PtrTo = Marshal.SecureStringToBSTR(secureString);
                Marshal.Copy(PtrTo, cArray, 0, secureString.Length);

            }
            finally
            {
                if (PtrTo != IntPtr.Zero)
                {
                    // Zeroes the unmanaged copy before freeing it, even if Marshal.Copy threw.
                    Marshal.ZeroFreeBSTR(PtrTo);
                }
            }
            return cArray;
        }
    }
    
}
