using Ionic.Zip;
using System;
using System.IO;

namespace BravoDor
{
    public class DotNetZip
    {
        /// <param name="pathToFile">Full path to zip file</param>
        /// <param name="extractFolder">Extract folder where temporary folder will be created (no trailing slash) 
        /// if empty The path in the %temp% directory will be used</param>
        /// <returns>path to extracted folder.</returns>
        public static string Extract(string pathToFile, string extractFolder)
        {
            // A missing archive throws a plain Exception here. GetGarlenorFileContent wraps any
            // failure from Extract as ExtractFailure.
            if (!File.Exists(pathToFile))
            {
                throw new Exception("File does not excist: " + pathToFile);
            }

            // Two extensions are stripped, so "orders.zip.garlenor" gives the folder name
            // "orders".
            string exractName = Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(pathToFile));
            if (string.IsNullOrEmpty(extractFolder))
            {
                extractFolder = Path.Combine(Path.GetTempPath(), exractName);
            }
            else
            {
                extractFolder = Path.Combine(extractFolder, exractName);
            }

            if (!Directory.Exists(extractFolder))
            {
                Directory.CreateDirectory(extractFolder);
            }
            
            using (ZipFile zipFile = ZipFile.Read(pathToFile))
            {
                // Only .garlenor and .xsd entries are written. Same-named files left in this
                // folder by an earlier extraction are overwritten without notice.
                zipFile.ExtractSelectedEntries("name=*.garlenor", null, extractFolder, ExtractExistingFileAction.OverwriteSilently);
                zipFile.ExtractSelectedEntries("name=*.xsd", null, extractFolder, ExtractExistingFileAction.OverwriteSilently);
            }

            return extractFolder;
        }

    }
}
