/*
 * Turns a zipped .garlenor package into a GarlenorFileContent, and encrypts or decrypts standalone
 * log files with AES-128. GetGarlenorFileContent extracts the package, requires one .xsd and at
 * least one .garlenor file, then for each data file loads the wrapper XML and decrypts the base64
 * text of its first CipherValue element. It loads the result into the same document, validates it
 * against the schema and reads meters, devices and flow sensors from it. The extraction folder is
 * deleted in a finally block once it has been located. The log callback and extraction folder are
 * instance fields that the overloads set and later calls keep.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Linq;
using System.Text;
using System.Globalization;

namespace BravoDor
{
    /// <summary>
    /// A class which provides functions to decrypt and extract the content from .garlenor files.
    /// </summary>
    /// <remarks>
    /// Please make sure to call Dispose() on the class when done with it.
    /// </remarks>
    public class GarlenorFileDecrypter: IDisposable
    {
        /// <summary>
        /// The types of files which will appear in the .garlenor file extraction.
        /// </summary>
        private enum FileTypes
        {
            /// <summary>
            /// These values serve only as keys of the dictionary that GetFileInfos returns.
            /// </summary>
            Xsd = 0,
            Garlenor
        }
        #region Properties

        /// <summary>
        /// Signiture follows the EventHandler pattern which is how .net validations normally are signitured.
        /// </summary>
        public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
        /// <summary>
        /// This event is raised when validation of XML against .xsd fails.
        /// </summary>
        private event ValidationEventHandler GarlenorValidationEventArgs;

        /// <summary>
        /// Signiture of the function which will be called to log things which happens on the object.
        /// </summary>
        public delegate void LogCallBack(string logMessage);
        /// <summary>
        /// Parent folder handed to DotNetZip.Extract; null makes it extract under the system temp
        /// path. It is set by the overloads that take it and stays set for later calls on this
        /// instance, including calls to the two-argument overload.
        /// </summary>
        private string m_TempExtractionFolder = null;
        /// <summary>
        /// Receiver of every Log message; null silences logging. Like the extraction folder, it
        /// stays set after an overload has assigned it.
        /// </summary>
        private LogCallBack m_LogCallBack = null;
        private bool m_Disposed = false;

        #endregion Properties
        #region Constructor/Desctructor/IDisposable
        /// <summary>
        /// Initializes a new instance of the <see cref="GarlenorFileDecrypter"/> class.
        /// </summary>
        public GarlenorFileDecrypter()
        {
            GarlenorValidationEventArgs += EL_GarlenorValidationEventArgs; 
        }

        /// <summary>
        /// Releases all resource used by the <see cref="GarlenorFileDecrypter"/> object.
        /// </summary>
        public virtual void Dispose()
        {
            if (!m_Disposed)
            {
                // Detaches the handler that the constructor attached.
                GarlenorValidationEventArgs -= EL_GarlenorValidationEventArgs;
            }
        }
        #endregion Constructor/Desctructor/IDisposable

        #region Event Listners
        /// <summary>
        /// Handler passed to XmlDocument.Validate. It logs the severity and message, then throws
        /// CorruptGarlenorFile with the schema exception as inner exception, so the first
        /// validation event of any severity ends validation and escapes from
        /// ValidateXMLAgainstSchema.
        /// </summary>
        private void EL_GarlenorValidationEventArgs(object sender, ValidationEventArgs e)
        {
            Log("Error while validating xml structure in .garlenor file against .xsd:" + Environment.NewLine + e.Severity.ToString() + ": " + e.Message);
            throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "Error while validating xml structure in .garlenor file against .xsd", e.Exception);
        }
        #endregion Event Listners

        #region Private/Internal Functions

        /// <summary>
        /// Gets the file infos from the extracion folder.
        /// </summary>
        private Dictionary<FileTypes, FileInfo[]> GetFileInfos(string tempExtractFolder, out DirectoryInfo dirInfo)
        {
            // Returns both file lists keyed by type after checking their counts. The out folder
            // lets the caller delete the extraction folder afterwards.
            Dictionary<FileTypes, FileInfo[]> fileInfos = new Dictionary<FileTypes, FileInfo[]>();
            Log("Retrieving file names.");
            FileInfo[] xsdFiles;
            FileInfo[] garlenorFiles;
            try
            {
                // Assigned first so that the caller's variable holds the folder, and its finally
                // block can delete it, even if GetFiles or a count check below throws.
                dirInfo = new DirectoryInfo(tempExtractFolder);
                // GetFiles looks at the top level of the folder only, and it counts every matching
                // file there, not only those extracted by this call.
                xsdFiles = dirInfo.GetFiles("*.xsd");
                garlenorFiles = dirInfo.GetFiles("*.garlenor");
            }
            catch (Exception ex)
            {
                Log("Error while retrieving file names: " + ex.Message);
                // Any I/O or path error while listing is reported as ExtractFailure, since the
                // folder comes from the extraction step.
                throw new GarlenorException(GarlenorException.ErrorTypes.ExtractFailure, "Error while retrieving file names.", ex);
            }

            // Exactly one schema is required: zero schemas and two or more both throw, with the
            // same message.
            if (xsdFiles.Length != 1)
            {
                Log("The extracted zip.garlenor file do not conatin a .xsd file.");
                throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "The extracted zip.garlenor file do not conatin a .xsd file");
            }

            // At least one data file is required; more than one is allowed, and
            // GetGarlenorFileContent processes each in turn.
            if (garlenorFiles.Length == 0)
            {
                Log("The extracted zip.garlenor file do not conatin a .garlenor file.");
                throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "The extracted zip.garlenor file do not conatin a .garlenor file.");
            }

            Log("Retrived fileinformation for " + xsdFiles.Length.ToString() + " .xsd files.");
            Log("Retrived fileinformation for " + garlenorFiles.Length.ToString() + " .garlenor files.");

            fileInfos.Add(FileTypes.Xsd, xsdFiles);
            fileInfos.Add(FileTypes.Garlenor, garlenorFiles);

            return fileInfos;
        }
        /// <summary>
        /// Loads file as xml document.
        /// </summary>
        /// <param name="fullFileName">Full name of the file.</param>
        /// <returns>An XMLDocument if succesfull.</returns>
        private XmlDocument LoadXMLFile(string fullFileName)
        {
            try
            {
                Log("Loading .garlenor file: " + fullFileName);
                XmlDocument document = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities that the file
                // references.
                document.XmlResolver = null;
                // At this stage the file is still the encrypted wrapper, and Decrypt later
                // replaces its content. Any load error, including malformed XML or a missing file,
                // becomes CorruptGarlenorFile.
                document.Load(fullFileName);
                return document;
            }
            catch (Exception ex)
            {
                Log("Error while creating xml document" + ex.Message);
                throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "Error while creating xml document" + ex.Message, ex);
            }
        }

        #region Post Processing

        /// <summary>
        /// Gets the imported meters from garlenor file.
        /// </summary>
        /// <param name="doc">The Garlenor file document.</param>
        private List<GarlenorMeter> GetImportedMetersFromGarlenorFile(XmlDocument doc)
        {
            try
            {
                List<GarlenorMeter> meters = new List<GarlenorMeter>();
                XmlElement root = doc.DocumentElement;

                // The root's orderid attribute is copied into every meter, and a missing attribute
                // gives an empty string. InnerXml returns escaped markup, so a value written as
                // A&B in the text comes back as A&amp;B.
                string orderId = root.Attributes["orderid"] != null ? root.Attributes["orderid"].InnerXml : string.Empty;
                Log("Getting meters from order: " + orderId);
                // The XPath is absolute, so it matches only when the document element is
                // MetersInOrder, and any other root gives an empty list. Since a document has one
                // root, each decrypted file yields at most one of meters, devices or flow sensors.
                XmlNodeList meterNodes = root.SelectNodes("/MetersInOrder/Meter");

                foreach (XmlNode nodeMeter in meterNodes)
                {
                    // Each missing child element gives an empty string, except VendorId, which
                    // falls back to a fixed vendor code.
                    GarlenorMeter meter = new GarlenorMeter
                    {
                        ConfigNumber = nodeMeter["ConfigNo"] != null ? nodeMeter["ConfigNo"].InnerXml : string.Empty,
                        ConsumptionType = nodeMeter["ConsumptionType"] != null ? nodeMeter["ConsumptionType"].InnerXml : string.Empty,
                        MeterName = nodeMeter["MeterName"] != null ? nodeMeter["MeterName"].InnerXml : string.Empty,
                        MeterNumber = nodeMeter["MeterNo"] != null ? nodeMeter["MeterNo"].InnerXml : string.Empty,
                        OrderId = orderId,
                        ProgramNumber = nodeMeter["ProgramNo"] != null ? nodeMeter["ProgramNo"].InnerXml : string.Empty,
                        SerialNumber = nodeMeter["SerialNo"] != null ? nodeMeter["SerialNo"].InnerXml : string.Empty,
                        TypeNumber = nodeMeter["TypeNo"] != null ? nodeMeter["TypeNo"].InnerXml : string.Empty,
                        VendorId = nodeMeter["VendorId"] != null ? nodeMeter["VendorId"].InnerXml : "KAM"
                    };

                    // Unlike the fields above, EncKeys itself is used without a null check. A
                    // Meter without an EncKeys child throws NullReferenceException, which the
                    // catch below turns into CorruptGarlenorFile. Missing key elements inside
                    // EncKeys give empty strings.
                    meter.EncryptionKeys = new GarlenorMeter.EncKeys();
                    meter.EncryptionKeys.PrivateKey1 = nodeMeter["EncKeys"]["PK1"] != null ? nodeMeter["EncKeys"]["PK1"].InnerXml : string.Empty;
                    meter.EncryptionKeys.PrivateKey2 = nodeMeter["EncKeys"]["PK2"] != null ? nodeMeter["EncKeys"]["PK2"].InnerXml : string.Empty;
                    meter.EncryptionKeys.PrivateKey3 = nodeMeter["EncKeys"]["PK3"] != null ? nodeMeter["EncKeys"]["PK3"].InnerXml : string.Empty;
                    meter.EncryptionKeys.DataEncryptionKey = nodeMeter["EncKeys"]["DEK"] != null ? nodeMeter["EncKeys"]["DEK"].InnerXml : string.Empty;
                    meter.EncryptionKeys.GeneralPurposeKey1 = nodeMeter["EncKeys"]["GPK1"] != null ? nodeMeter["EncKeys"]["GPK1"].InnerXml : string.Empty;
                    meter.EncryptionKeys.GeneralPurposeKey2 = nodeMeter["EncKeys"]["GPK2"] != null ? nodeMeter["EncKeys"]["GPK2"].InnerXml : string.Empty;
                    meter.EncryptionKeys.GeneralPurposeKey3 = nodeMeter["EncKeys"]["GPK3"] != null ? nodeMeter["EncKeys"]["GPK3"].InnerXml : string.Empty;
                    meter.EncryptionKeys.GeneralPurposeKey4 = nodeMeter["EncKeys"]["GPK4"] != null ? nodeMeter["EncKeys"]["GPK4"].InnerXml : string.Empty;

                    meters.Add(meter);

                }


                return meters;
            }
            catch (Exception ex)
            {
                Log("Error while generating importable meters: " + ex.Message);
                // Every failure while reading meters, including null references from missing
                // elements, becomes CorruptGarlenorFile with the original exception inside.
                throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "Error while generating importable meters.", ex);
            }

        }

        /// <summary>
        /// Gets the imported devices from garlenor file.
        /// </summary>
        /// <param name="doc">The Garlenor file document.</param>
        private List<GarlenorDevice> GetImportedDevicesFromGarlenorFile(XmlDocument doc)
        {
            try
            {
                List<GarlenorDevice> device = new List<GarlenorDevice>();
                XmlElement root = doc.DocumentElement;

                string orderId = root.Attributes["orderid"] != null ? root.Attributes["orderid"].InnerXml : string.Empty;
                Log("Getting devices from order: " + orderId);
                // The same absolute XPath rule as for meters applies: only a document whose root
                // is DevicesInOrder yields devices.
                XmlNodeList devicesNodes = root.SelectNodes("/DevicesInOrder/Device");

                foreach (XmlNode nodeDevice in devicesNodes)
                {
                    // Unlike meters, a device with no VendorId gets an empty string here rather
                    // than a default code.
                    GarlenorDevice meter = new GarlenorDevice
                    {
                        OrderId = orderId,
                        DeviceType = nodeDevice["DeviceType"] != null ? nodeDevice["DeviceType"].InnerXml : string.Empty,
                        TypeNumber = nodeDevice["TypeNo"] != null ? nodeDevice["TypeNo"].InnerXml : string.Empty,
                        DeviceName = nodeDevice["DeviceName"] != null ? nodeDevice["DeviceName"].InnerXml : string.Empty,
                        SerialNumber = nodeDevice["SerialNo"] != null ? nodeDevice["SerialNo"].InnerXml : string.Empty,
                        VendorId = nodeDevice["VendorId"] != null ? nodeDevice["VendorId"].InnerXml : string.Empty
                    };

                    // Devices reuse the meter key container type. A Device without an EncKeys
                    // child throws, and the catch below reports it as CorruptGarlenorFile.
                    meter.EncryptionKeys = new GarlenorMeter.EncKeys();
                    meter.EncryptionKeys.PrivateKey1 = nodeDevice["EncKeys"]["PK1"] != null ? nodeDevice["EncKeys"]["PK1"].InnerXml : string.Empty;
                    meter.EncryptionKeys.PrivateKey2 = nodeDevice["EncKeys"]["PK2"] != null ? nodeDevice["EncKeys"]["PK2"].InnerXml : string.Empty;
                    meter.EncryptionKeys.PrivateKey3 = nodeDevice["EncKeys"]["PK3"] != null ? nodeDevice["EncKeys"]["PK3"].InnerXml : string.Empty;
                    meter.EncryptionKeys.DataEncryptionKey = nodeDevice["EncKeys"]["DEK"] != null ? nodeDevice["EncKeys"]["DEK"].InnerXml : string.Empty;
                    meter.EncryptionKeys.GeneralPurposeKey1 = nodeDevice["EncKeys"]["GPK1"] != null ? nodeDevice["EncKeys"]["GPK1"].InnerXml : string.Empty;
                    meter.EncryptionKeys.GeneralPurposeKey2 = nodeDevice["EncKeys"]["GPK2"] != null ? nodeDevice["EncKeys"]["GPK2"].InnerXml : string.Empty;
                    meter.EncryptionKeys.GeneralPurposeKey3 = nodeDevice["EncKeys"]["GPK3"] != null ? nodeDevice["EncKeys"]["GPK3"].InnerXml : string.Empty;
                    meter.EncryptionKeys.GeneralPurposeKey4 = nodeDevice["EncKeys"]["GPK4"] != null ? nodeDevice["EncKeys"]["GPK4"].InnerXml : string.Empty;

                    device.Add(meter);

                }

                return device;
            }
            catch (Exception ex)
            {
                Log("Error while generating importable devices: " + ex.Message);
                throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "Error while generating importable devices.", ex);
            }

        }

        /// <summary>
        /// Gets the imported flow sensors from garlenor file.
        /// </summary>
        /// <param name="doc">The Garlenor file document.</param>
        private List<GarlenorFlowSensor> GetImportedFlowSensorsFromGarlenorFile(XmlDocument doc)
        {
            try
            {
                List<GarlenorFlowSensor> flowSensors = new List<GarlenorFlowSensor>();
                XmlElement root = doc.DocumentElement;

                string orderId = root.Attributes["orderid"] != null ? root.Attributes["orderid"].InnerXml : string.Empty;
                Log("Getting FlowSensors from order: " + orderId);
                // This matches only when the document element is FlowSensorsInOrder; any other
                // root gives an empty list.
                XmlNodeList flowSensorNodes = root.SelectNodes("/FlowSensorsInOrder/FlowSensor");

                foreach (XmlNode nodeSensor in flowSensorNodes)
                {
                    GarlenorFlowSensor flowSensor = new GarlenorFlowSensor
                    {
                        OrderId = orderId,
                        FlowSensorType = nodeSensor["FlowSensorType"] != null ? nodeSensor["FlowSensorType"].InnerXml : string.Empty,
                        TypeNumber = nodeSensor["TypeNo"] != null ? nodeSensor["TypeNo"].InnerXml : string.Empty,
                        FlowSensorName = nodeSensor["FlowSensorName"] != null ? nodeSensor["FlowSensorName"].InnerXml : string.Empty,
                        SerialNumber = nodeSensor["SerialNo"] != null ? nodeSensor["SerialNo"].InnerXml : string.Empty,
                        VendorId = nodeSensor["VendorId"] != null ? nodeSensor["VendorId"].InnerXml : string.Empty
                    };

                    // Flow sensors carry a single UFPW password instead of keys. A FlowSensor
                    // without an EncPasswords child throws, and the catch below reports it as
                    // CorruptGarlenorFile.
                    flowSensor.EncryptionPasswords = new GarlenorFlowSensor.EncPasswords();
                    flowSensor.EncryptionPasswords.UFPW = nodeSensor["EncPasswords"]["UFPW"] != null ? nodeSensor["EncPasswords"]["UFPW"].InnerXml : string.Empty;

                    flowSensors.Add(flowSensor);

                }

                return flowSensors;
            }
            catch (Exception ex)
            {
                Log("Error while generating importable FlowSensors: " + ex.Message);
                throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "Error while generating importable FlowSensors.", ex);
            }

        }
        #endregion Post Processing

        /// <summary>
        /// Validates that the key is not empty.
        /// </summary>
        /// <param name="key"></param>
        private void ValidateKeyInput(string key)
        {
            // This rejects only null and empty keys; whitespace or any other content passes.
            // GetDecryptedData and GetEncryptedData check the key's length later.
            if (string.IsNullOrEmpty(key))
            {
                Log("Key validated: - Key cannot be null or empty!");
                throw new GarlenorException(GarlenorException.ErrorTypes.InvalidKey, "Key cannot be null or empty");
            }
            Log("Validated key input: OK!");
        }
        /// <summary>
        /// Validates the schema URI.
        /// </summary>
        /// <param name="schemaUri">The schema URI.</param>
        private void ValidateSchemaURI(string schemaUri)
        {
            // Both a missing value and a path that does not exist are reported as
            // CorruptGarlenorFile, because the schema path comes from the extracted package.
            if (string.IsNullOrEmpty(schemaUri))
            {
                Log("Validated .xsd input: Input cannot be null or empty");
                throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "SchemaURI cannot be null or empty");
            }

            if (!File.Exists(schemaUri))
            {
                Log("Validated .xsd input: Can not find: " + schemaUri);
                throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "Can not find: " + schemaUri);
            }

            Log("Validated .xsd imput: OK!");
        }

        /// <summary>
        /// Validates the encrypted text input.
        /// </summary>
        /// <param name="encryptedText">The encrypted string.</param>
        private void ValidateEncryptedTextInput(string encryptedText)
        {
            // Empty CipherValue text counts as a corrupt file rather than a bad key.
            if (string.IsNullOrEmpty(encryptedText))
            {
                Log("Encrypted input text cannot be null or empty");
                throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "Encrypted input text cannot be null or empty");
            }
        }

        /// <summary>
        /// Validates the decrypted text input.
        /// </summary>
        /// <param name="decryptedText">The decrypted text.</param>
        private void ValidateDecryptedTextInput(string decryptedText)
        {
            // Called before encrypting: empty plaintext is rejected with CorruptGarlenorFile,
            // while whitespace passes.
            if (string.IsNullOrEmpty(decryptedText))
            {
                throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "Decrypted input text cannot be null or empty");
            }
        }

        #region Advanced Encryption Stadard Implementations
        #region AES Decryption

        /// <summary>
        /// Gets the decrypted data using the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="bytesToDecrypt">The bytes to decrypt.</param>
        private byte[] GetDecryptedData(string key, byte[] bytesToDecrypt)
        {
            Log("Decrypting data:");
            string pass = key.ToString(new CultureInfo("en-US"));
            byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(pass);

            // The key's UTF-8 bytes must fit one 16-byte AES-128 key. Non-ASCII characters take
            // two to four bytes each, so fewer than 16 of them can already exceed the limit. A
            // 17-byte key throws InvalidKey before any cipher work starts.
            if (passwordBytes.Length > 16)
            {
                Log("Key size is wrong. The key can not be larger than 0x10");
                throw new GarlenorException(GarlenorException.ErrorTypes.InvalidKey, "Key size is wrong. The key can not be larger than 0x10");
            }

            try
            {
                using (RijndaelManaged myRijndael = new RijndaelManaged())
                {
                    myRijndael.Mode = CipherMode.CBC;
                    myRijndael.Padding = PaddingMode.PKCS7;
                    myRijndael.KeySize = 128;
                    myRijndael.BlockSize = 128;

                    // Shorter keys are zero-padded to 16 bytes: a 3-character ASCII key fills
                    // bytes 0 to 2 and leaves bytes 3 to 15 zero. The same 16 bytes serve as both
                    // key and IV, so GetEncryptedData must derive them the same way for its output
                    // to decrypt here.
                    byte[] fixedIV = new byte[16];
                    Array.Copy(passwordBytes, fixedIV, passwordBytes.Length);
                    myRijndael.Key = fixedIV;
                    myRijndael.IV = fixedIV;

                    ICryptoTransform decryptor = myRijndael.CreateDecryptor();
                    // TransformFinalBlock strips the PKCS7 padding. The input must be a whole
                    // number of 16-byte blocks, and a wrong key usually shows up here as a padding
                    // error.
                    byte[] decrypted = decryptor.TransformFinalBlock(bytesToDecrypt, 0, bytesToDecrypt.Length);

                    Log("Decrypted data successfully");

                    return decrypted;
                }
            }
            catch (Exception ex)
            {
                // Every failure in the cipher step, whatever its cause, is reported as InvalidKey.
                Log("Error while decrypting document: " + ex.Message);
                throw new GarlenorException(GarlenorException.ErrorTypes.InvalidKey, "Error while decrypting document.", ex);
            }
        }       



        /// <summary>
        /// Reads the layout that GetEncryptedDataWithSalt writes. Bytes 0 to 15 are the salt, bytes
        /// 16 to 31 the IV, and the rest is ciphertext whose plaintext ends with a 16-byte MD5 of
        /// everything before it. The key is derived from the password and salt, so this path has no
        /// key length limit.
        /// </summary>
        private byte[] GetDecryptedDataWithSalt(string password, byte[] bytesToDecrypt)
        {           
            string pass = password.ToString(new CultureInfo("en-US"));            

            try
            {
                using (RijndaelManaged rm = new RijndaelManaged())
                {
                    rm.Mode = CipherMode.CBC;
                    rm.Padding = PaddingMode.PKCS7;
                    rm.KeySize = 128;
                    rm.BlockSize = 128;

                    byte[] salt = new byte[16];
                    // An input shorter than 32 bytes makes these copies throw, and the catch
                    // reports that as InvalidKey.
                    Array.Copy(bytesToDecrypt, 0, salt, 0, 16);

                    byte[] iv = new byte[16];
                    Array.Copy(bytesToDecrypt, 16, iv, 0, 16);


                    // Built from only the password and salt, Rfc2898DeriveBytes uses its default
                    // iteration count and hash. GetEncryptedDataWithSalt uses the same
                    // constructor, so both sides derive equal keys from equal password and salt.
                    Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(pass, salt);

                    rm.Key = key.GetBytes(16);
                    rm.IV = iv;

                    ICryptoTransform decryptor = rm.CreateDecryptor();
                    // Decryption starts after the 32-byte header. Example: 100 plaintext bytes
                    // plus 16 hash bytes pad to 128 ciphertext bytes, so the file is 160 bytes and
                    // this call gets offset 32 and length 128.
                    byte[] decrypted = decryptor.TransformFinalBlock(bytesToDecrypt, 32, bytesToDecrypt.Length - 32);

                    // Splits off the trailing 16 bytes as the stored hash; everything before them
                    // is the plaintext that gets returned.
                    byte[] check = new byte[16];
                    Array.Copy(decrypted, decrypted.Length - 16, check, 0, 16);

                    byte[] checkStrippedText = new byte[decrypted.Length - 16];
                    Array.Copy(decrypted, 0, checkStrippedText, 0, decrypted.Length - 16);

                   
                    byte[] hashCheck = GetMd5Hash(checkStrippedText);                    

                    // Compares all 16 bytes with the recomputed MD5. The first mismatch throws
                    // CorruptGarlenorFile, which the catch below wraps as InvalidKey with that
                    // exception inside.
                    for (int i = 0; i < check.Length; i++)
                    {
                        if (check[i] != hashCheck[i])
                        {                            
                            throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "Error while decrypting document.");
                        }
                    }

                    return checkStrippedText;

                }
            }
            catch (Exception ex)
            {                
                // Every failure, including a hash mismatch or a too-short input, leaves this
                // method as InvalidKey.
                throw new GarlenorException(GarlenorException.ErrorTypes.InvalidKey, "Error while decrypting document.", ex);
            }
        }        

        #endregion AES Decryption
        #region AES Encryption

        /// <summary>
        /// Mirror of GetDecryptedData, with the same 16-byte limit and the same zero-padded bytes
        /// used as both key and IV, so an equal key and plaintext always give equal output. Unlike
        /// the decrypt side, it writes nothing to the log.
        /// </summary>
        private byte[] GetEncryptedData(string key, byte[] bytesToEncrypt)
        {
            string pass = key.ToString(new CultureInfo("en-US"));
            byte[] passwordBytes = Encoding.UTF8.GetBytes(pass);

            if (passwordBytes.Length > 16)
            {
                throw new GarlenorException(GarlenorException.ErrorTypes.InvalidKey, "Key size is wrong. The key can not be larger than 0x10");
            }

            try
            {
                using (RijndaelManaged myRijndael = new RijndaelManaged())
                {
                    myRijndael.Mode = CipherMode.CBC;
                    myRijndael.Padding = PaddingMode.PKCS7;
                    myRijndael.KeySize = 128;
                    myRijndael.BlockSize = 128;

                    byte[] fixedIV = new byte[16];
                    Array.Copy(passwordBytes, fixedIV, passwordBytes.Length);
                    myRijndael.Key = fixedIV;
                    myRijndael.IV = fixedIV;

                    ICryptoTransform encryptor = myRijndael.CreateEncryptor();
                    byte[] encrypted = encryptor.TransformFinalBlock(bytesToEncrypt, 0, bytesToEncrypt.Length);

                    return encrypted;
                }
            }
            catch (Exception ex)
            {
                throw new GarlenorException(GarlenorException.ErrorTypes.InvalidKey, "Error while encrypting document.", ex);
            }
        }

        /// <summary>
        /// Produces the salt, then the IV, then the ciphertext, the layout that
        /// GetDecryptedDataWithSalt reads back.
        /// </summary>
        private byte[] GetEncryptedDataWithSalt(string password, byte[] bytesToEncrypt)
        {
            string pass = password.ToString(new CultureInfo("en-US"));
           
            List<byte> list = new List<byte>();

            try
            {
                using (RijndaelManaged rm = new RijndaelManaged())
                {
                    rm.Mode = CipherMode.CBC;
                    rm.Padding = PaddingMode.PKCS7;
                    rm.KeySize = 128;
                    rm.BlockSize = 128;

                    // Salt and IV are fresh random bytes on each call, so encrypting the same text
                    // twice gives different output.
                    RandomNumberGenerator random = RandomNumberGenerator.Create();

                    byte[] salt = new byte[16];
                    random.GetBytes(salt);

                    byte[] iv = new byte[16];
                    random.GetBytes(iv);


                    Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(pass, salt);

                    rm.Key = key.GetBytes(16);
                    rm.IV = iv;

                    // The MD5 of the plaintext is appended before encryption, so the check value
                    // is encrypted too. The decrypt side strips these 16 bytes and verifies them.
                    byte[] check = GetMd5Hash(bytesToEncrypt);
                    bytesToEncrypt = bytesToEncrypt.Concat(check).ToArray();

                    ICryptoTransform encryptor = rm.CreateEncryptor();
                    byte[] encrypted = encryptor.TransformFinalBlock(bytesToEncrypt, 0, bytesToEncrypt.Length);

                    // Order matters here: the decrypt side takes bytes 0 to 15 as the salt and
                    // bytes 16 to 31 as the IV.
                    list.AddRange(salt);
                    list.AddRange(iv);
                    list.AddRange(encrypted);

                    return list.ToArray();
                }
            }
            catch (Exception ex)
            {
                throw new GarlenorException(GarlenorException.ErrorTypes.InvalidKey, "Error while encrypting document.", ex);
            }
        }

        #endregion AES Encryption

        /// <summary>
        /// Gets the MD5 Hashed value of the input.
        /// </summary>
        /// <param name="input">The input.</param>
        private byte[] GetMd5Hash(byte[] input)
        {
            // Use input bytes to calculate MD5 hash
            MD5 md5 = MD5.Create();
            // The result is always 16 bytes, the length that both salted methods assume for the
            // check value.
            byte[] hashBytes = md5.ComputeHash(input);
            
            return hashBytes;
            
        }
        #endregion Advanced Encryption Stadard Implementations
        #region Decrypt Functions
        /// <summary>
        /// Decrypts the specified text using the key.
        /// </summary>
        /// <param name="key">The key.</param>        
        /// <param name="encryptedText">AES128 Encrypted string.</param>
        private string Decrypt(string key, string encryptedText)
        {
            // Handles the CipherValue text of .garlenor files: the text is base64-decoded,
            // decrypted with the unsalted scheme and read as UTF-8. The log file methods use
            // UTF-16 instead.
            ValidateKeyInput(key);
            ValidateEncryptedTextInput(encryptedText);

            // Text that is not valid base64 throws FormatException here, and it reaches the caller
            // unwrapped rather than as a GarlenorException.
            byte[] encrypted = Convert.FromBase64String(encryptedText);

            var decrypted = GetDecryptedData(key, encrypted);

            return Encoding.UTF8.GetString(decrypted);
        }

        /// <summary>
        /// Reads the whole file as raw ciphertext with no base64, decrypts it with the unsalted
        /// scheme and decodes it as UTF-16, matching EncryptLogFile. Any exception, including a
        /// missing file, becomes false with its message, and decryptedText stays empty on failure.
        /// </summary>
        public bool DecryptLogFile(string filePath, string key, out string decryptedText, out string strErrorMessage)
        {
            decryptedText = "";
            strErrorMessage = "";

            try
            {
                ValidateKeyInput(key);
                var encrypted = File.ReadAllBytes(filePath);                
                var decrypted = GetDecryptedData(key, encrypted);

                decryptedText = Encoding.Unicode.GetString(decrypted);

                return true;
            }
            catch (Exception e)
            {
                strErrorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Same contract as DecryptLogFile, for files written by EncryptLogFileWithSalt. A hash
        /// mismatch shows up in strErrorMessage only as the generic decrypting-document message.
        /// </summary>
        public bool DecryptLogFileWithSalt(string filePath, string key, out string decryptedText, out string strErrorMessage)
        {
            decryptedText = "";
            strErrorMessage = "";

            try
            {
                ValidateKeyInput(key);
                var encrypted = File.ReadAllBytes(filePath);                
                var decrypted = GetDecryptedDataWithSalt(key, encrypted);               

                decryptedText = Encoding.Unicode.GetString(decrypted);

                return true;
            }
            catch (Exception e)
            {
                strErrorMessage = e.Message;

                return false;
            }
        }
        #endregion Decrypt Functions

        #region Encrypt Functions
        /// <summary>
        /// Encrypts the specified text using the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="textToEncrypt">String to encrypt.</param>       
        private string Encrypt(string key, string textToEncrypt)
        {
            ValidateKeyInput(key);
            ValidateDecryptedTextInput(textToEncrypt);

            byte[] decryptedBytes = Convert.FromBase64String(textToEncrypt);
            var encrypted = GetEncryptedData(key, decryptedBytes);

            return Encoding.UTF8.GetString(encrypted);
        }

        /// <summary>
        /// Encodes the text as UTF-16, encrypts it with the unsalted scheme and overwrites filePath
        /// with the raw ciphertext. The file is written only after encryption succeeds, and any
        /// failure returns false with the message.
        /// </summary>
        public bool EncryptLogFile(string textToEncrypt, string filePath, string key, out string strErrorMessage)
        {           
            strErrorMessage = "";

            try
            {
                ValidateKeyInput(key);
                ValidateDecryptedTextInput(textToEncrypt);

             
                
                var plainText=Encoding.Unicode.GetBytes(textToEncrypt);
                var encrypted = GetEncryptedData(key, plainText);

                File.WriteAllBytes(filePath, encrypted);

                return true;
            }
            catch (Exception e)
            {
                strErrorMessage = e.Message;

                return false;
            }
        }

        /// <summary>
        /// Salted counterpart of EncryptLogFile. The file holds the 32-byte salt and IV header
        /// followed by the ciphertext, which DecryptLogFileWithSalt reads back with the same key.
        /// </summary>
        public bool EncryptLogFileWithSalt(string textToEncrypt, string filePath, string key, out string strErrorMessage)
        {
            strErrorMessage = "";

            try
            {
                ValidateKeyInput(key);
                ValidateDecryptedTextInput(textToEncrypt);


                var plainText = Encoding.Unicode.GetBytes(textToEncrypt);                
               
                var encrypted = GetEncryptedDataWithSalt(key, plainText);

                File.WriteAllBytes(filePath, encrypted);

                return true;
            }
            catch (Exception e)
            {
                strErrorMessage = e.Message;

                return false;
            }
        }
        #endregion Encrypt Functions
        /// <summary>
        /// Loads the XML document.
        /// </summary>
        private void LoadXMLDocument(string decryptedXMLAsString, XmlDocument xmlDocument)
        {
            try
            {
                // LoadXml replaces the whole content of the passed document, so the caller's
                // document object now holds the decrypted XML instead of the encrypted wrapper.
                xmlDocument.LoadXml(decryptedXMLAsString);
            }
            catch (XmlException ex)
            {
                Log("Error while loading decrypted data: " + ex.Message);
                // Text that decrypts but is not well-formed XML is reported as InvalidKey,
                // treating it as a sign of a wrong key. Exceptions other than XmlException pass
                // through unwrapped.
                throw new GarlenorException(GarlenorException.ErrorTypes.InvalidKey, "Could not load decrypted data", ex);
            }
        }
        /// <summary>
        /// Validates the XML against schema.
        /// </summary>
        /// <param name="schemaUri">The schema URI.</param>
        /// <param name="xmlDocument">The XML document.</param>
        private void ValidateXMLAgainstSchema(string schemaUri, XmlDocument xmlDocument)
        {
            // Adding the schema with a null target namespace makes the set take the namespace
            // declared in the schema file. A schema that cannot be read throws XmlSchemaException
            // from Add, outside the GarlenorException types.
            XmlReaderSettings reader = new XmlReaderSettings();
            //Add Schema for validation
            reader.Schemas.Add(null, schemaUri);
            reader.ValidationType = ValidationType.Schema;

            // The document is checked against these schemas when Validate runs below. Any event
            // goes to EL_GarlenorValidationEventArgs, which throws and so stops the remaining
            // steps.
            xmlDocument.Schemas = reader.Schemas;

            //Validate XML agains the schema.
            xmlDocument.Validate(EL_GarlenorValidationEventArgs);
            // The UTF-8 declaration is added only after validation has passed, and it goes in
            // front of the root element.
            XmlDeclaration xmldecl = xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDocument.InsertBefore(xmldecl, xmlDocument.DocumentElement);
            Log("XML in garlenor file validated successfully against .xsd");
        }
        /// <summary>
        /// Decrypts the specified data using the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="document">The document.</param>
        /// <param name="schemaUri">The schema URI.</param>
        private void Decrypt(string key, ref XmlDocument document, string schemaUri)
        {
            // Order matters: the inputs are checked first, then the first CipherValue element
            // anywhere in the document is decrypted and loaded into the same document. Validation
            // comes last, so it sees the decrypted content rather than the wrapper.
            ValidateKeyInput(key);
            ValidateSchemaURI(schemaUri);

            //Get encryption data out of file.
            if (document == null)
            {
                Log("XmlDocument input in Decrypt function cannot be null!");
                throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "XmlDocument input in Decrypt function cannot be null!");
            }
            
            // Only the first match is used. With no match, the node list indexer returns null, and
            // the check below turns that into CorruptGarlenorFile.
            var encryptedElement = document.GetElementsByTagName("CipherValue")[0] as XmlElement;

            if (encryptedElement == null)
            {
                Log("The CipherValue element was not found!");
                throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "The CipherValue element was not found");
            }

            string encryptedText = encryptedElement.InnerText;
            var decryptedXMLAsString = Decrypt(key, encryptedText);

            LoadXMLDocument(decryptedXMLAsString, document);

            ValidateXMLAgainstSchema(schemaUri, document);
        }

        /// <summary>
        /// Gets the garlenor file version from XmlDocument
        /// </summary>
        /// <param name="doc">The document.</param>
        private int GetGarlenorFileVersionNumber(XmlDocument doc)
        {
            try
            {
                int version = -1;

                XmlElement root = doc.DocumentElement;
                string schemaVersion = root.Attributes["schemaVersion"] != null ?
                    root.Attributes["schemaVersion"].InnerXml :
                    string.Empty;

                // A missing or empty schemaVersion attribute counts as version 1.
                if (string.IsNullOrEmpty(schemaVersion))
                {
                    //if schmeVersion isnt defined we assume it to be version 1
                    version = 1;
                }
                else
                {
                    // accepting both 2.1 and 2,1 as their culture is setup differently. users localised culture will impact this
                    string schemaClean = schemaVersion.Replace(",", ".");
                    // same with lookig after point or comma to read it as version. using only first number to compare XML versions
                    var charindex = schemaClean.IndexOf(".");
                    // The major version is the text before the first separator, and with no
                    // separator only the first character is taken. Examples: "2.1" and "2,1" both
                    // give index 1 and version 2, and "3" gives 3.
                    charindex = charindex == -1 ? 1 : charindex; //if version if 1 without a comma, charIndex = 1

                    // Text that is not numeric makes Convert.ToInt32 throw, and the catch below
                    // reports it as CorruptGarlenorFile.
                    version = Convert.ToInt32(schemaVersion.Substring(0, charindex));
                }
                
                Log(string.Format("Garlenor file version: {0}", schemaVersion));

                return version;
            }
            catch (Exception ex)
            {
                Log(string.Format("Error while reading garlenor file version number: {0}", ex.Message));
                throw new GarlenorException(GarlenorException.ErrorTypes.CorruptGarlenorFile, "Error while reading garlenor file version number.", ex);
            }
        }

        #region GetGarlenorFileContent
        /// <summary>
        /// Decrypts the specified .garlenor file.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="pathToGarlenorFile">The path to .garlenor file.</param> 
        /// <returns>A kemfile content type which contains imported meters and sensors.</returns>
        public GarlenorFileContent GetGarlenorFileContent(string key, string pathToGarlenorFile)
        {

            GarlenorFileContent garlenorFileContent = new GarlenorFileContent();
            string tempFolderPath = string.Empty;
            try
            {
                Log("Extracting file: " + pathToGarlenorFile);
                // Extraction goes into a folder named after the package file without its last two
                // extensions, so orders.zip.garlenor gives orders, under m_TempExtractionFolder or
                // the temp path. Any failure, including a missing package, becomes ExtractFailure.
                tempFolderPath = DotNetZip.Extract(pathToGarlenorFile, m_TempExtractionFolder);
            }
            catch (Exception ex)
            {
                Log("Error while extracting file. " + ex.Message);
                throw new GarlenorException(GarlenorException.ErrorTypes.ExtractFailure, "Error while extracting .garlenor file", ex);
            }

            // Stays null if GetFileInfos fails before opening the folder, and then nothing is
            // deleted. GetFileInfos sets it as soon as it opens the folder.
            DirectoryInfo dirInfo = null;
            try
            {
                var fileInfos = GetFileInfos(tempFolderPath, out dirInfo);
                int numberOfGarlenorFiles = fileInfos[FileTypes.Garlenor].Count();
                // The single schema is used for every data file in the package.
                var schemaUri = fileInfos[FileTypes.Xsd][0].FullName;//Looping schemes doesnt make sense since theres only 1 scheme. 
                for (int garlenorIndex = 0; garlenorIndex < numberOfGarlenorFiles; garlenorIndex++)
                {
                    var fileName = fileInfos[FileTypes.Garlenor][garlenorIndex].FullName;
                    XmlDocument document = LoadXMLFile(fileName);
                    // Decrypt replaces the document's content with the decrypted, schema-validated
                    // XML before anything is read from it.
                    Decrypt(key, ref document, schemaUri);

                    int version = GetGarlenorFileVersionNumber(document);
                    // Overwritten on each pass, so with several data files the version of the last
                    // one is kept.
                    garlenorFileContent.GarlenorFileVersion = version;

                    // All three readers run on each document. Each matches only its own root
                    // element, so for a given file at least two of them return empty lists.
                    var meters = GetImportedMetersFromGarlenorFile(document);
                    garlenorFileContent.Meters.AddRange(meters);
                    Log("Found " + meters.Count.ToString() + "meters in " + fileName);

                    var devices = GetImportedDevicesFromGarlenorFile(document);
                    garlenorFileContent.Devices.AddRange(devices);
                    Log("Found " + devices.Count.ToString() + "devices in " + fileName);

                    var sensors = GetImportedFlowSensorsFromGarlenorFile(document);
                    garlenorFileContent.Sensors.AddRange(sensors);
                    Log("Found " + sensors.Count.ToString() + "sensors in " + fileName);
                }

                // Returning from inside try still runs the finally block, so the folder is deleted
                // before the caller gets the content.
                return garlenorFileContent;
            }
            finally
            {
                try
                {
                    if (dirInfo != null)
                    {
                        // The recursive delete removes the whole extraction folder, both the
                        // extracted files and anything else in it.
                        dirInfo.Delete(true);
                    }
                }
                catch (Exception ex)
                {
                    Log("Error while trying to delete the temperary folder: " + dirInfo.FullName + ":" + Environment.NewLine + ex.Message);
                    // An exception thrown here replaces any exception already leaving the try
                    // block, so a deletion failure hides the earlier error from the caller.
                    throw new GarlenorException(GarlenorException.ErrorTypes.ExtractFailure, "Error while trying to delete the temperary folder: " + dirInfo.FullName, ex);
                }

            }
        }

        /// <summary>
        /// Decrypts the specified .garlenor file.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="pathToGarlenorFile">The path to garlenor file.</param>
        /// <param name="garlenorFileContent">Content of the garlenor file.</param>
        /// <param name="errorMessage">The error message.</param>
        public bool GetGarlenorFileContent(string key, string pathToGarlenorFile, out GarlenorFileContent garlenorFileContent, out string errorMessage)
        {            
            try
            {
                // On failure the out content is an empty GarlenorFileContent rather than null, and
                // errorMessage holds only the outer exception's message.
                garlenorFileContent = GetGarlenorFileContent(key, pathToGarlenorFile);
            }
            catch (Exception e)
            {
                garlenorFileContent = new GarlenorFileContent();
                errorMessage = e.Message;                
                return false;
            }

             errorMessage = "";
             return true;
            
        }

        /// <summary>
        /// Logs the specified log text.
        /// </summary>
        /// <param name="logText">The log text.</param>
        private void Log(string logText)
        {
            // With no callback nothing is logged. The callback is invoked directly, on the
            // caller's thread, before the code that logged continues.
            if (m_LogCallBack != null)
                m_LogCallBack(logText);
        }


        /// <summary>
        /// Decrypts the specified .garlenor file.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="pathToGarlenorFile">The path to .garlenor file.</param>
        /// <param name="logCallBack">The log call back.</param>
        /// <returns>A kemfile content type which contains imported meters and sensors.</returns>
        public GarlenorFileContent GetGarlenorFileContent(string key, string pathToGarlenorFile, LogCallBack logCallBack)
        {
            // Stored on the instance, so later calls through the two-argument overload keep
            // logging to this callback.
            m_LogCallBack = logCallBack;
            return GetGarlenorFileContent(key, pathToGarlenorFile);
        }

        /// <summary>
        /// Decrypts the specified .garlenor file.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="pathToGarlenorFile">The path to .garlenor file.</param>  
        /// <param name="tempExtractionFolder">The path to the temp extraction folder.</param>
        /// <returns>A kemfile content type which contains imported meters and sensors.</returns>
        public GarlenorFileContent GetGarlenorFileContent(string key, string pathToGarlenorFile, string tempExtractionFolder)
        {
            // Stored on the instance. A null or empty value makes DotNetZip.Extract fall back to
            // the system temp path.
            m_TempExtractionFolder = tempExtractionFolder;
            return GetGarlenorFileContent(key, pathToGarlenorFile);
        }

        /// <summary>
        /// Decrypts the specified .garlenor file.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="pathToGarlenorFile">The path to .garlenor file.</param> 
        /// <param name="tempExtractionFolder">The path to the temp extraction folder.</param>
        /// <param name="logCallBack">The log call back.</param>
        /// <returns>A kemfile content type which contains imported meters and sensors.</returns>
        public GarlenorFileContent GetGarlenorFileContent(string key, string pathToGarlenorFile, string tempExtractionFolder, LogCallBack logCallBack)
        {
            // Sets both fields before delegating, and both stay set for later calls, as with the
            // overloads that set only one of them.
            m_TempExtractionFolder = tempExtractionFolder;
            m_LogCallBack = logCallBack;
            return GetGarlenorFileContent(key, pathToGarlenorFile);
        }
    }
    #endregion GetGarlenorFileContent

    #endregion Private/Internal Functions
}
