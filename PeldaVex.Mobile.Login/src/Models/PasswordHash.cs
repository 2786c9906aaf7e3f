/*
 * Builds SHA-256 digests from a pincode combined with a user id, and compares hash strings for
 * equality.
 */
using System.Security.Cryptography;
using System.Text;

namespace PeldaVex.Mobile.Login.Models
{
    public class PasswordHash
    {

       /// <summary>
       /// Hashes the pin's UTF-8 bytes followed by the user id's bytes, which gives a 32-byte
       /// digest. For example, pin "1234" and id "ab" hash the six bytes of "1234ab".
       /// </summary>
       public static byte[] GenerateSaltedHash(string userId, string pincode)
        {
            byte[] idBytes = Encoding.UTF8.GetBytes(userId);
            byte[] bytesOfPin = Encoding.UTF8.GetBytes(pincode);
            HashAlgorithm algorithm = new SHA256Managed();
            byte[] bytes = new byte[bytesOfPin.Length + idBytes.Length];

            for (int i = 0; i < bytesOfPin.Length; i++)
            {
                bytes[i] = bytesOfPin[i];
            }
            for (int i = 0; i < idBytes.Length; i++)
            {
                bytes[bytesOfPin.Length + i] = idBytes[i];
            }
            var dataHash = algorithm.ComputeHash(bytes);

            return dataHash;
        }

        /// <summary>
        /// Uses ordinal, case-sensitive string equality, and a null storedHash throws
        /// NullReferenceException.
        /// </summary>
        public static bool ComparePasswordHashes(string storedHash, string entryHash)
        {
            //if comparision is sucessful then return true
            if (storedHash.Equals(entryHash))
            {
                return true;
            }
            return false;
        }

    }
}
