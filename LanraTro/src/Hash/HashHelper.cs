using System;
using System.Security.Cryptography;
using System.Text;

namespace LanraTro.Hash
{
    /// <summary>
    /// Helper methods for hashes
    /// </summary>
    public class HashHelper
    {

        public static string GetSHA256HashAsBase64(string value)
        {
            // The text is encoded as UTF-16, so the same text in another encoding gives a
            // different hash.
            byte[] val = System.Text.Encoding.Unicode.GetBytes(value);
            string hashValue = "";

            HashAlgorithm hashAlgorithm = new SHA256Managed();
            hashAlgorithm.Initialize();
            val = hashAlgorithm.ComputeHash(val);

            // The 32 hash bytes go straight to Base64; a round trip through a UTF-16 string would
            // replace unpaired surrogates and lose the digest.
            hashValue = System.Convert.ToBase64String(val);

            return hashValue;
        }

        static string DecodeFrom64(string encodedData)
        {
            byte[] encodedDataAsBytes = System.Convert.FromBase64String(encodedData);
            string returnValue = System.Text.Encoding.Unicode.GetString(encodedDataAsBytes);
            return returnValue;
        }

        static string EncodeTo64(string toEncode)
        {
            byte[] toEncodeAsBytes = System.Text.Encoding.Unicode.GetBytes(toEncode);
            string returnValue = System.Convert.ToBase64String(toEncodeAsBytes);
            return returnValue;
        }
    }
}
