// Stands in for Spire.XLS's Workbook: loads and saves a workbook file; encryption is not available here.
using System;
using System.IO;

namespace Spire.Xls
{
    public class Workbook
    {
        private byte[] _content;

        public void LoadFromFile(string fileName)
        {
            _content = File.ReadAllBytes(fileName);
        }

        /// <summary>
        /// Encrypting a workbook needs the commercial library; rather than save the file
        /// unprotected, this refuses.
        /// </summary>
        public void Protect(string password)
        {
            throw new NotSupportedException("Workbook encryption is not available in this build.");
        }

        public void SaveToFile(string fileName)
        {
            if (_content == null)
                throw new InvalidOperationException("No workbook loaded.");
            File.WriteAllBytes(fileName, _content);
        }
    }
}
