using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace PeldaVex.LogView.Common
{
    /// <summary>
    /// Builds the authenticate request by computing AES-CMAC over the hex nonce followed by 4720.
    /// </summary>
    internal class clsAuthenticate
    {

        /// <summary>
        /// authenticateRequest := 470203<32 characters of authenticate response>  nonce  4720 
        ///                   |        AES length: 16         |
        ///                   |  logger CMAC key is inputed   |
        ///nonce := 32 characters
        /// </summary>
        /// <param name="key"></param>
        /// <param name="nonce"></param>
        /// <param name="authenticateRequest"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool GetAuthenticateRequest(string key, string nonce, out string authenticateRequest, out string errorMessage)
        {
            // Both outs are set before the try so they hold "" on every path.
            authenticateRequest = "";
            errorMessage = "";

            bool CallSucceeded = true;

            // Any exception, such as bad hex or a key of the wrong length, turns into false with
            // the exception message.
            try
            {
                //inputMAC := CMAC key  Appended by nonce  Appended by 4720
                string inputMAC = nonce + "4720";

                // The key must decode to 16, 24 or 32 bytes for AES; other lengths throw when the
                // encryptor is created.
                byte[] cmac = AESCMAC(StringToByteArray(key), StringToByteArray(inputMAC));

                // N.B. Addendum in openData-adapter: Two bytes length in the beginning of authenticateRequest!
                //authenticateRequest := 470203<32 characters of authentcate response>  nonce  4720 
                authenticateRequest = "470203" + ByteArrayToString(cmac) + nonce + "4720";
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                CallSucceeded = false;
            }

            return CallSucceeded;
        }

        /// <summary>
        /// convert string hex to byte array
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        static byte[] StringToByteArray(string hex)
        {
            // Two hex characters per byte. An odd length throws, because the last Substring runs
            // past the end.
            return Enumerable.Range(0, hex.Length)
                    .Where(x => x % 2 == 0)
                    .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                    .ToArray();
        }

        /// <summary>
        /// convert byte array to string hex
        /// </summary>
        /// <param name="ba"></param>
        /// <returns></returns>
        static string ByteArrayToString(byte[] ba)
        {
            // Uppercase hex with no separators, e.g. {0x0A, 0xFF} gives "0AFF".
            return BitConverter.ToString(ba).Replace("-", "");
        }

        /// <summary>
        /// AES encryption in CBC mode without padding.
        /// https://nvlpubs.nist.gov/nistpubs/legacy/sp/nistspecialpublication800-38c.pdf
        /// section C.1 page 79
        /// https://stackoverflow.com/questions/19966266/implementing-aes-cmac-encryption-in-c-sharp
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        static byte[] AESEncrypt(byte[] key, byte[] iv, byte[] data)
        {
            // CBC with a zero IV and no padding: data must be a whole number of 16-byte blocks or
            // FlushFinalBlock throws. The last output block is the CBC-MAC.
            using (MemoryStream ms = new MemoryStream())
            {
                AesCryptoServiceProvider prov = new AesCryptoServiceProvider();
                prov.Mode = CipherMode.CBC;
                prov.Padding = PaddingMode.None;

                using (var encryptor = new CryptoStream(ms, prov.CreateEncryptor(key, iv), CryptoStreamMode.Write))
                {
                    encryptor.Write(data, 0, data.Length);
                    encryptor.FlushFinalBlock();

                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Bit shifting array by one bit. Carry (overflow) is inserted at the right end of the array. 
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        static byte[] Rol(byte[] b)
        {
            // Shifts the whole array left by one bit, with b[0] as the most significant byte. Its
            // top bit is dropped, e.g. {0x01, 0x80} gives {0x03, 0x00}.
            byte[] r = new byte[b.Length];
            byte carry = 0;

            for (int i = b.Length - 1; i >= 0; i--)
            {
                ushort shftVal = (ushort)(b[i] << 1);
                r[i] = (byte)((shftVal & 0xFF) + carry);
                carry = (byte)((shftVal & 0xFF00) >> 8);
            }

            return r;
        }

        /// <summary>
        /// https://stackoverflow.com/questions/19966266/implementing-aes-cmac-encryption-in-c-sharp
        /// https://stackoverflow.com/questions/15828877/cmac1-aes-algorithm-java-cmac-modulo-length-poor-hash-collision-resistance
        /// https://stackoverflow.com/questions/45512737/is-cmac-tweakable-prp
        /// </summary>
        /// <param name="key"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        static byte[] AESCMAC(byte[] key, byte[] data)
        {
            // Initialization vector for cbc = '000...000'    16 bytes             
            byte[] L = AESEncrypt(key, new byte[16], new byte[16]);
            // Subkey derivation: Lu is L shifted left, XOR-ed with 0x87 in the last byte when the
            // top bit of L was set. Lu2 is derived the same way from Lu.
            byte[] Lu = Rol(L);

            if ((L[0] & 0x80) == 0x80) // if MSB(L) = 1
                Lu[15] ^= 0x87;

            byte[] Lu2 = Rol(Lu);

            if ((Lu[0] & 0x80) == 0x80) // if MSB(Lu) = 1
                Lu2[15] ^= 0x87;

            byte[] Y;
            byte[] X;

            // A complete final block is masked with Lu. Anything else, including empty data, is
            // padded with 0x80 then zeros and masked with Lu2.
            if (data.Length != 0 && (data.Length % 16) == 0)
            {
                // If Message has an exact number of blocks(16 bytes each)
                for (int i = 0; i < Lu.Length; i++)
                {
                    // Here the caller's array is modified in place.
                    data[data.Length - 16 + i] ^= Lu[i];
                }
            }
            else
            {
                // Padding is needed
                // Create another 16 byte array, populate with 0x80 followed by nulls as needed
                byte[] padding = new byte[16 - (data.Length % 16)];
                padding[0] = 0x80;
                data = data.Concat(padding.AsEnumerable()).ToArray();

                for (int i = 0; i < Lu2.Length; i++)
                {
                    data[data.Length - 16 + i] ^= Lu2[i];
                }
            }

            // The zero IV and CBC chaining make the last ciphertext block the MAC.
            Y = AESEncrypt(key, new byte[16], data);

            X = new byte[16];
            // Keeps only the final 16 bytes of Y.
            Array.Copy(Y, Y.Length - X.Length, X, 0, X.Length);

            return X;
        }
    }
}
