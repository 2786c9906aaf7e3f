/*
 * Holds a static sign-up flag and converts objects to and from byte arrays with BinaryFormatter,
 * so bytes made by ObjectToByteArray can be read back by ByteArrayToObject.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace PeldaVex.Mobile.Login.Helpers
{
    public class GeneralHelpers
    {
        public static bool SignupClicked { get; set; }

        /// <summary>
        /// Returns null for null input, and BinaryFormatter throws if the object's type is not
        /// serializable.
        /// </summary>
        public static byte[] ObjectToByteArray(Object obj)
        {
            if (obj == null)
                return null;

            BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                bf.Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        public static Object ByteArrayToObject(byte[] arrBytes)
        {
            using (var memStream = new MemoryStream())
            {
                var binForm = new BinaryFormatter();
                memStream.Write(arrBytes, 0, arrBytes.Length);
                // Write leaves the position at the end of the stream, and Deserialize reads from
                // the current position, so the stream is rewound first.
                memStream.Seek(0, SeekOrigin.Begin);
                var obj = binForm.Deserialize(memStream);
                return obj;
            }
        }
    }
}
