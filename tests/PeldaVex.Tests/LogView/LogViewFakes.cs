/*
 * Test doubles for the LogView tests. RecordingDialogs answers every dialog at once and keeps the
 * title and message of each message box. RecordingEvents keeps only the reported exceptions.
 * GarlenorKeyFile writes a zip to the temp folder whose encrypted order can be read back with the
 * same password that RecordingDialogs gives the prompt, so a test must set both from one value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using PeldaVex.Interfaces;

namespace PeldaVex.Tests.LogViewLayer
{
    /// <summary>
    /// Answers the app's dialogs at once: messages are recorded, the password prompt gets
    /// Password.
    /// </summary>
    internal class RecordingDialogs : IDialogService
    {
        /// <summary>
        /// Returned by every ShowDialog call, so a prompt that comes before it is set gets null.
        /// </summary>
        public string Password { get; set; }
        public List<(string Title, string Message)> Messages { get; } = new List<(string, string)>();

        public Task ShowMessage(string title, string message, string cancelCaption)
        {
            // The lock guards the list when message boxes are raised from more than one thread.
            lock (Messages) Messages.Add((title, message));
            return Task.CompletedTask;
        }

        public Task<bool> ShowMessage(string title, string message, string cancelCaption, string acceptCaption)
        {
            lock (Messages) Messages.Add((title, message));
            // Always answers true, as if the accept button had been pressed.
            return Task.FromResult(true);
        }

        public Task<string> ShowDialog(string title, string message, string acceptCaption, string cancelCaption) => Task.FromResult(Password);
    }

    internal class RecordingEvents : ITrackEvents
    {
        public List<Exception> Errors { get; } = new List<Exception>();

        public void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
        }

        /// <summary>
        /// Only errors are kept and TrackEvent discards its input, so an empty Errors list means no
        /// exception was reported.
        /// </summary>
        public void TrackError(Exception ex, IDictionary<string, string> properties = null) => Errors.Add(ex);
    }

    /// <summary>
    /// A Garlenor key file for one meter: a zip of an .xsd and a .garlenor XML whose CipherValue is
    /// the order XML, AES-CBC with key and IV the password bytes zero-padded to 16, base64.
    /// </summary>
    internal static class GarlenorKeyFile
    {
        private const string Schema =
            "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='MetersInOrder'><xs:complexType>" +
            "<xs:sequence><xs:element name='Meter' maxOccurs='unbounded'><xs:complexType><xs:sequence>" +
            "<xs:any processContents='skip' minOccurs='0' maxOccurs='unbounded'/></xs:sequence></xs:complexType></xs:element></xs:sequence>" +
            "<xs:attribute name='orderid' type='xs:string'/><xs:attribute name='schemaVersion' type='xs:string'/></xs:complexType></xs:element></xs:schema>";

        public static string Make(string password, string serialNo, string dataEncryptionKey)
        {
            // The plain order: one Meter entry carrying serialNo and the data encryption key under
            // EncKeys/DEK.
            string order = "<MetersInOrder orderid='1' schemaVersion='2.1'><Meter><MeterNo>1</MeterNo>" +
                $"<SerialNo>{serialNo}</SerialNo><TypeNo>2200</TypeNo><EncKeys><DEK>{dataEncryptionKey}</DEK></EncKeys></Meter></MetersInOrder>";
            // The key is exactly 16 bytes: "Secret42" fills bytes 0 to 7 and bytes 8 to 15 stay
            // zero. A password over 16 UTF-8 bytes makes CopyTo throw.
            byte[] key = new byte[16];
            Encoding.UTF8.GetBytes(password).CopyTo(key, 0);
            using var aes = Aes.Create();
            aes.Key = key;
            // The IV is the same 16 bytes as the key.
            aes.IV = key;
            byte[] plain = Encoding.UTF8.GetBytes(order);
            // Aes.Create defaults to CBC with PKCS7 padding, so the cipher is whole 16-byte
            // blocks, stored as base64.
            string cipher = Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));

            // A GUID name keeps runs from clashing; the caller owns the file and deletes it.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".garlenor.zip");
            // The archive is written out when it is disposed at the end of Make, after both
            // entries are added.
            using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
            Write(zip, "order.xsd", Schema);
            Write(zip, "order.garlenor", $"<EncryptedData><CipherData><CipherValue>{cipher}</CipherValue></CipherData></EncryptedData>");
            return path;
        }

        private static void Write(ZipArchive zip, string name, string text)
        {
            // Disposing the writer closes the entry stream, which must happen first because a zip
            // in Create mode allows only one open entry at a time.
            using var writer = new StreamWriter(zip.CreateEntry(name).Open());
            writer.Write(text);
        }
    }
}
