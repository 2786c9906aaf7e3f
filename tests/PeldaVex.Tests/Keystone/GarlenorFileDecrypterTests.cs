using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using BravoDor;
using Xunit;

namespace PeldaVex.Tests.KeystoneLayer
{
    /// <summary>
    /// A key file as GarlenorFileDecrypter reads it: a zip holding one .xsd and a .garlenor XML
    /// whose CipherValue is the order XML, AES-128-CBC with key and IV the password bytes
    /// (zero-padded to 16), base64.
    /// </summary>
    public class GarlenorFileDecrypterTests : IDisposable
    {
        private const string Password = "Secret42";
        private readonly string _keyFile = MakeKeyFile();

        public void Dispose() => File.Delete(_keyFile);

        private const string Schema =
            "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='MetersInOrder'><xs:complexType>" +
            "<xs:sequence><xs:element name='Meter' maxOccurs='unbounded'><xs:complexType><xs:sequence>" +
            "<xs:any processContents='skip' minOccurs='0' maxOccurs='unbounded'/></xs:sequence></xs:complexType></xs:element></xs:sequence>" +
            "<xs:attribute name='orderid' type='xs:string'/><xs:attribute name='schemaVersion' type='xs:string'/></xs:complexType></xs:element></xs:schema>";

        private const string Order =
            "<MetersInOrder orderid='4711' schemaVersion='2.1'><Meter><MeterNo>1</MeterNo><SerialNo>71234567</SerialNo><TypeNo>603</TypeNo>" +
            "<EncKeys><DEK>00112233445566778899AABBCCDDEEFF</DEK></EncKeys></Meter></MetersInOrder>";

        private static string MakeKeyFile()
        {
            byte[] key = new byte[16];
            Encoding.UTF8.GetBytes(Password).CopyTo(key, 0);
            using var aes = Aes.Create();
            aes.Key = key;
            aes.IV = key;
            byte[] order = Encoding.UTF8.GetBytes(Order);
            string cipher = Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(order, 0, order.Length));

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Write(zip, "order.xsd", Schema);
                Write(zip, "order.garlenor", $"<EncryptedData><CipherData><CipherValue>{cipher}</CipherValue></CipherData></EncryptedData>");
            }
            return path;
        }

        private static void Write(ZipArchive zip, string name, string text)
        {
            using var writer = new StreamWriter(zip.CreateEntry(name).Open());
            writer.Write(text);
        }

        [Fact]
        public void ReadsMetersAndKeysFromKeyFile()
        {
            using var decrypter = new GarlenorFileDecrypter();

            Assert.True(decrypter.GetGarlenorFileContent(Password, _keyFile, out GarlenorFileContent content, out string error), error);

            var meter = Assert.Single(content.Meters);
            Assert.Equal("71234567", meter.SerialNumber);
            Assert.Equal("4711", meter.OrderId);
            Assert.Equal("00112233445566778899AABBCCDDEEFF", meter.EncryptionKeys.DataEncryptionKey);
        }

        [Fact]
        public void WrongPasswordFails()
        {
            using var decrypter = new GarlenorFileDecrypter();

            Assert.False(decrypter.GetGarlenorFileContent("Wrong", _keyFile, out GarlenorFileContent content, out string error));

            Assert.Empty(content.Meters);
            Assert.Equal("Error while decrypting document.", error);
        }
    }
}
