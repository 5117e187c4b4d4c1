/*
 * Computes a SHA-256 digest of a SecureString's characters, taken as UTF-16LE bytes. GenerateHash
 * resets H, copies the characters out through a BSTR, pads the bytes to a multiple of 64 and
 * splits them into 64-byte blocks. For each block it fills the schedule W and folds it into H. H
 * and W are instance fields shared by these steps, so one instance runs one hash at a time, and
 * GenerateResultString and GenerateResultBytes read the digest the last GenerateHash left in H.
 * The base class's stream path, HashCore and HashFinal, throws instead.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Security;
using System.Runtime.InteropServices;

namespace LanraTro.Hash
{
    /// <summary>A simple implementation of the SHA-256 algorithm, accepting a SecureString as input.</summary>
    public class SHA256Implementation : SHA256
    {
        /// <summary>
        /// Eight 32-bit chaining values. Compress updates them once per block, and at the end they
        /// form the 32-byte digest, most significant word first.
        /// </summary>
        private uint[] H;

        /// <summary>
        /// Concat the hash for secureString SecureString.
        /// The SecureString is not secure very well, but is the correct parameter for save generate the hash.
        /// Use of RAM, split for some array and compute.
        /// </summary>
        /// <param name="input">The inputk SecureString from secureTextbox for hash</param>
        /// <returns></returns>
        public string GenerateHash(SecureString input)
        {
            // Resets H so that a second call on the same instance does not continue from the
            // previous digest.
            Initialize();

            char[] cArray = new Char[input.Length];

            IntPtr PtrTo = IntPtr.Zero;
            try
            {
                // The BSTR holds the characters as unmanaged UTF-16. The finally block zeroes and
                // frees it even if the copy throws.
                PtrTo = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(input);
                cArray = new char[input.Length];
                // Copies input.Length chars, not bytes, so cArray receives every character of the
                // input.
                System.Runtime.InteropServices.Marshal.Copy(PtrTo, cArray, 0, input.Length);

            }
            finally
            {

                if (PtrTo != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(PtrTo);
                }
            }
            /////////////////// Here is the vuldernarbilty: String swap vuldernarbilty_______________

            Byte[] inputParsed = Encoding.Unicode.GetBytes(cArray);

            // Each intermediate buffer is cleared once the next one has been built from it; here
            // the characters, after their UTF-16LE bytes exist, e.g. "ab" became 4 bytes.
            Array.Clear(cArray, 0, cArray.Length);          //We don't want unneeds

            // Returns a new array, so inputParsed can be cleared right after.
            Byte[] inputArray = Padding(inputParsed);

            Array.Clear(inputParsed, 0, inputParsed.Length);          //We don't want unneeds

            // Parse copies into new 64-byte arrays, so clearing inputArray below leaves the blocks
            // intact.
            IEnumerable<Byte[]> messageBlocks = Parse(inputArray);

            Array.Clear(inputArray, 0, inputArray.Length);          //We don't want unneeds

            foreach (Byte[] messageBlock in messageBlocks)
            {
                // W must be filled from this block before Compress reads it, since W is shared
                // across blocks.
                PrepareMessageSchedule(messageBlock);
                Compress();

                Array.Clear(messageBlock, 0, messageBlock.Length);      //We don't want unneeds
            }

            // Returns 64 uppercase hex digits; the same digest as bytes is available from
            // GenerateResultBytes.
            return GenerateResultString();
        }
        /// <summary>
        /// Reinitialize the intern Hash array with constants 
        /// </summary>
        public override void Initialize()
        {
            // The eight standard SHA-256 initial hash values.
            H = new uint[] { 
                              0x6a09e667, 
                              0xbb67ae85, 
                              0x3c6ef372, 
                              0xa54ff53a, 
                              0x510e527f, 
                              0x9b05688c, 
                              0x1f83d9ab, 
                              0x5be0cd19 
                          };
        }

        /// <summary>
        /// Not supported, use GenerateHash
        /// </summary>
        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            // Because this throws, the inherited ComputeHash and TransformBlock calls fail, and
            // GenerateHash is the only entry point.
            throw new NotSupportedException("Use GenerateHash.");
        }

        /// <summary>
        /// Not supported, use GenerateHash
        /// </summary>
        protected override byte[] HashFinal()
        {
            throw new NotSupportedException("Use GenerateHash.");
        }

        /// <summary>
        /// Convert a string to an unincode bytearray.
        /// Type our SecureString is unicoded, so we convert the uncode encode our Byte[].
        /// </summary>
        /// <param name="input">The input string for the conversion.</param>
        /// <returns>The UTF16 encoded array.</returns>
        private Byte[] GetBytes(string input)
        {
            // UnicodeEncoding with default settings gives little-endian UTF-16 bytes without a
            // byte order mark, the same bytes Encoding.Unicode gives in GenerateHash.
            UnicodeEncoding encoding = new UnicodeEncoding();
            return encoding.GetBytes(input);
        }

        /// <summary>
        /// Add suffixes so that the message meets the criteria
        /// </summary>
        /// <param name="inputArray"></param>
        /// <returns></returns>
        private Byte[] Padding(Byte[] inputArray)
        {
            int x = inputArray.Length / 64;
            int zeroBits;

            // x counts the full 64-byte blocks. If the tail leaves room for the 0x80 byte and the
            // 8-byte length, padding ends at byte 56 of the current block; otherwise it runs into
            // one more block.
            if (inputArray.Length < (56 + 64 * x))
            {
                // Example: 10 bytes gives x = 0 and zeroBits = 46, so 10 + 46 + 8 = 64 bytes.
                // zeroBits is at least 1 here, which leaves room for 0x80.
                zeroBits = (56 + 64 * x) - (inputArray.Length);
            }
            else
            {
                // Example: 60 bytes gives zeroBits = 120 - 60 = 60, so 60 + 60 + 8 = 128 bytes,
                // two blocks.
                zeroBits = (120 + 64 * x) - (inputArray.Length);
            }

            Byte[] suffix = new Byte[zeroBits + 8];
            // Marks the end of the message; the rest of the zeroBits bytes stay zero from
            // allocation.
            suffix[0] = 0x80;

            int i = 0;
            // The message length in bits, e.g. 10 bytes gives 80.
            long lengthInBits = inputArray.Length << 3;

            // The bit length fills the last 8 bytes big-endian, most significant byte first.
            suffix[i + zeroBits] = (Byte)(lengthInBits >> 56);
            suffix[i + zeroBits + 1] = (Byte)(lengthInBits >> 48);
            suffix[i + zeroBits + 2] = (Byte)(lengthInBits >> 40);
            suffix[i + zeroBits + 3] = (Byte)(lengthInBits >> 32);
            suffix[i + zeroBits + 4] = (Byte)(lengthInBits >> 24);
            suffix[i + zeroBits + 5] = (Byte)(lengthInBits >> 16);
            suffix[i + zeroBits + 6] = (Byte)(lengthInBits >> 8);
            suffix[i + zeroBits + 7] = (Byte)lengthInBits;

            // The total length is a multiple of 64, which Parse depends on.
            Byte[] result = new byte[inputArray.Length + zeroBits + 8];

            Array.Copy(inputArray, 0, result, 0, inputArray.Length);
            Array.Copy(suffix, 0, result, inputArray.Length, suffix.Length);
            return result;
        }

        /// <summary>
        /// Split the array into 512-bit chunks.
        /// </summary>
        /// <param name="inputArray"></param>
        /// <returns></returns>
        private IEnumerable<Byte[]> Parse(Byte[] inputArray)
        {
            IList<Byte[]> messageBlocks = new List<Byte[]>();

            // Steps in 64-byte strides; the padded length guarantees that each Array.Copy has a
            // full 64 bytes to read.
            for (int i = 0; i < inputArray.Length; i += 64)
            {
                Byte[] subArray = new Byte[64];
                Array.Copy(inputArray, i, subArray, 0, 64);
                messageBlocks.Add(subArray);
            }

            return messageBlocks;
        }

        /// <summary>
        /// Used in compress method.
        /// </summary>
        /// <param name="messageBlock"></param>
        private void PrepareMessageSchedule(Byte[] messageBlock)
        {
            //512 bit block to 16 32 bit blocks
            int j = 0;

            for (int i = 0; i < 16; i++)
            {
                // Joins four bytes big-endian into each of the first 16 words, e.g. bytes 0x61
                // 0x00 0x62 0x00 give 0x61006200.
                W[i] = (UInt32)(messageBlock[j++] << 24) | (UInt32)((messageBlock[j++] & 0xff) << 16) | (UInt32)((messageBlock[j++] & 0xff) << 8) | (UInt32)(messageBlock[j++] & 0xff);
            }

            for (int i = 16; i < 64; i++)
            {
                // The other 48 words mix earlier ones. uint addition wraps modulo 2^32 under
                // unchecked arithmetic, the C# default.
                W[i] = Sigma1(W[i - 2]) + W[i - 7] + Sigma0(W[i - 15]) + W[i - 16];
            }
        }

        private void Compress()
        {
            // Working registers start from the current chaining value.
            UInt32 a = H[0];
            UInt32 b = H[1];
            UInt32 c = H[2];
            UInt32 d = H[3];
            UInt32 e = H[4];
            UInt32 f = H[5];
            UInt32 g = H[6];
            UInt32 h = H[7];

            // 64 rounds, one for each K and W entry. Each round shifts the registers down by one,
            // while a and e take the newly mixed values.
            for (int i = 0; i < 64; i++)
            {
                UInt32 T1 = h + Sum1(e) + Ch(e, f, g) + K[i] + W[i];
                UInt32 T2 = Sum0(a) + Maj(a, b, c);
                h = g;
                g = f;
                f = e;
                e = d + T1;
                d = c;
                c = b;
                b = a;
                a = T1 + T2;
            }

            // Adding the previous chaining value gives the next one, again wrapping modulo 2^32.
            H[0] = H[0] + a;
            H[1] = H[1] + b;
            H[2] = H[2] + c;
            H[3] = H[3] + d;
            H[4] = H[4] + e;
            H[5] = H[5] + f;
            H[6] = H[6] + g;
            H[7] = H[7] + h;
        }

        protected string GenerateResultString()
        {
            // Each word is written as 8 hex digits, high byte first, so the string has 64
            // characters.
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < 8; i++)
            {
                builder.Append(String.Format("{0:X2}", (byte)(H[i] >> 24)));
                builder.Append(String.Format("{0:X2}", (byte)(H[i] >> 16)));
                builder.Append(String.Format("{0:X2}", (byte)(H[i] >> 8)));
                builder.Append(String.Format("{0:X2}", (byte)(H[i])));
            }

            return builder.ToString();
        }

        public byte[] GenerateResultBytes()
        {
            // Same byte order as the hex string, 32 bytes in all; SecureTextBox Base64-encodes
            // these.
            List<byte> resultList= new List<byte>(); 

            for (int i = 0; i < 8; i++)
            {
                resultList.Add((byte)(H[i] >> 24));
                resultList.Add((byte)(H[i] >> 16));
                resultList.Add((byte)(H[i] >> 8));
                resultList.Add((byte)(H[i]));
            }

            return resultList.ToArray();
        }

        //
        // Commonly used funtions.
        //

        private UInt32 ROTR(int n, UInt32 x)
        {
            // Rotates right by n. Callers pass n from 2 to 25, so the left shift is between 7 and
            // 30.
            return (x >> n) | (x << (32 - n));
        }

        private UInt32 SHFR(int n, UInt32 x)
        {
            return x >> n;
        }

        /// <summary>
        /// Message-schedule mixing function applied to W[i - 2].
        /// </summary>
        private UInt32 Sigma1(UInt32 x)
        {
            return ROTR(17, x) ^ ROTR(19, x) ^ SHFR(10, x);
        }

        /// <summary>
        /// Message-schedule mixing function applied to W[i - 15].
        /// </summary>
        private UInt32 Sigma0(UInt32 x)
        {
            return ROTR(7, x) ^ ROTR(18, x) ^ SHFR(3, x);
        }

        /// <summary>
        /// Round function applied to register e.
        /// </summary>
        private UInt32 Sum1(UInt32 x)
        {
            return ROTR(6, x) ^ ROTR(11, x) ^ ROTR(25, x);
        }

        /// <summary>
        /// Round function applied to register a.
        /// </summary>
        private UInt32 Sum0(UInt32 x)
        {
            return (ROTR(2, x)) ^ (ROTR(13, x)) ^ (ROTR(22, x));
        }

        private UInt32 Ch(UInt32 e, UInt32 f, UInt32 g)
        {
            // Each result bit comes from f where e has a 1, and from g where e has a 0.
            UInt32 e_and_f = e & f;
            UInt32 e_not = ((~e) & g);

            return e_and_f ^ e_not;
        }

        private UInt32 Maj(UInt32 a, UInt32 b, UInt32 c)
        {
            // Each result bit is set where at least two of a, b and c have it set.
            UInt32 a_and_b = a & b;
            UInt32 a_and_c = a & c;
            UInt32 b_and_c = b & c;

            return a_and_b ^ a_and_c ^ b_and_c;
        }

        /// <summary>
        /// The 64 round constants, indexed by round number in Compress.
        /// </summary>
        private UInt32[] K = { 0x428a2f98, 0x71374491, 0xb5c0fbcf, 0xe9b5dba5, 0x3956c25b, 0x59f111f1, 0x923f82a4, 0xab1c5ed5,
                   0xd807aa98, 0x12835b01, 0x243185be, 0x550c7dc3, 0x72be5d74, 0x80deb1fe, 0x9bdc06a7, 0xc19bf174,
                   0xe49b69c1, 0xefbe4786, 0x0fc19dc6, 0x240ca1cc, 0x2de92c6f, 0x4a7484aa, 0x5cb0a9dc, 0x76f988da,
                   0x983e5152, 0xa831c66d, 0xb00327c8, 0xbf597fc7, 0xc6e00bf3, 0xd5a79147, 0x06ca6351, 0x14292967,
                   0x27b70a85, 0x2e1b2138, 0x4d2c6dfc, 0x53380d13, 0x650a7354, 0x766a0abb, 0x81c2c92e, 0x92722c85,
                   0xa2bfe8a1, 0xa81a664b, 0xc24b8b70, 0xc76c51a3, 0xd192e819, 0xd6990624, 0xf40e3585, 0x106aa070,
                   0x19a4c116, 0x1e376c08, 0x2748774c, 0x34b0bcb5, 0x391c0cb3, 0x4ed8aa4a, 0x5b9cca4f, 0x682e6ff3,
                   0x748f82ee, 0x78a5636f, 0x84c87814, 0x8cc70208, 0x90befffa, 0xa4506ceb, 0xbef9a3f7, 0xc67178f2 };

        /// <summary>
        /// Message schedule, overwritten for every block.
        /// </summary>
        private UInt32[] W = new UInt32[64];
    }
}
