using System;
using System.Security.Cryptography;
using System.Text;

namespace PeldaVex.LogView.Common
{
    /// <summary>
    /// Helper class to facilitate code-review
    /// </summary>
    internal class clsSecurityCheck
    {
        private const string ClipboardPassword = "<clipboard-password-hash>";

        private const string TestApplicationPassword = "<test-application-password-hash>";

        private const string UseHttpsServerPassword = "<https-server-password-hash>";

        private const string ServicePassword = "<service-password-hash>";

        private static string password = "";

        /// <summary>
        /// Ignores its argument.
        /// </summary>
        public static void KeyPress(char KeyChar) 
        {
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public static bool ServiceLog => false;

        /// <summary>
        /// Returns 32 lowercase hex characters: two per byte of the 16-byte MD5 digest of the UTF-8
        /// bytes of input.
        /// </summary>
        public static string GetMd5Hash(string input)
        {
            // https://www.learningaboutelectronics.com/Articles/How-to-create-an-MD5-hash-from-a-string-in-C-sharp.php
            // Create a new instance of the MD5 object.  
            MD5 md5Hasher = MD5.Create();

            // Convert the input string to a byte array and compute the hash.  
            byte[] data = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes  
            // and create a string.  
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data   
            // and format each one as a hexadecimal string.  
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string. 
            return sBuilder.ToString();

        }
    }
}
