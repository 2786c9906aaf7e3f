/*
 * Decodes an 8-bit histogram status byte into eight flags and a text summary. It uses the same
 * scheme as ClsInfoResponse: pad the binary to 8 digits, reverse so index i is bit i, set each
 * flag whose digit is '1' and add its label, then reverse back to build the text. The flags have
 * private setters and are written only in the constructor.
 */
using System;

namespace PeldaVex.LogView.Common
{
    internal class clsHistogramStatus
    {
        /// <summary>
        /// Use Byte, as is status, to get the different bits
        /// </summary>
        /// <param name="status">Status</param>
        public clsHistogramStatus(byte status) 
        {

            // A byte is at most 255, which is 8 binary digits, so the array always has exactly 8
            // entries.
            char[] arrBin = Convert.ToString(status, 2).PadLeft(8, '0').ToCharArray();
            Array.Reverse(arrBin);

            // title
            string str = "";
            
            // Index 0 is the least significant bit after the reverse.
            if (arrBin[0] == '1')
            {
                Bit00_LockedDueToDataOverflow = true;
                str += ", Bit00_LockedDueToDataOverflow";
            }

            if (arrBin[1] == '1')
            {
                Bit01_Reserved = true;
                str += ", Bit01_Reserved";
            }

            if (arrBin[2] == '1')
            {
                Bit02_Reserved = true;
                str += ", Bit02_Reserved";
            }

            if (arrBin[3] == '1')
            {
                Bit03_Reserved = true;
                str += ", Bit03_Reserved";
            }

            if (arrBin[4] == '1')
            {
                Bit04_BufferSizeLimit = true;
                str += ", Bit04_BufferSizeLimit";
            }

            if (arrBin[5] == '1')
            {
                Bit05_TailOfLoggerIsIncluded = true;
                str += ", Bit05_TailOfLoggerIsIncluded";
            }

            if (arrBin[6] == '1')
            {
                Bit06_HeadOfLoggerIsIncluded = true;
                str += ", Bit06_HeadOfLoggerIsIncluded";
            }

            if (arrBin[7] == '1')
            {
                Bit07_IdNotSupported = true;
                str += ", Bit07_IdNotSupported";
            }

            // Reversed back so the binary text reads most-significant bit first.
            Array.Reverse(arrBin);

            // bits           
            for (int i = 0; i < arrBin.Length; i++)
            {
                _ToString += (arrBin[i]);
            }

            // For status 33 (32 + 1), the text is "(33 = 00100001) ,
            // Bit00_LockedDueToDataOverflow, Bit05_TailOfLoggerIsIncluded"; a status of 0 gives
            // "(0 = 00000000) ".
            _ToString = "(" + status.ToString() + " = " + _ToString + ") " + str;
        }

        /// <summary>
        /// These fields back the Bit properties; their private setters are used only by the
        /// constructor, so they never change later.
        /// </summary>
        private bool _Bit00;
        private bool _Bit01;
        private bool _Bit02;
        private bool _Bit03;
        private bool _Bit04;
        private bool _Bit05;
        private bool _Bit06;
        private bool _Bit07;

        public bool Bit00_LockedDueToDataOverflow { get => _Bit00; private set => _Bit00 = value; }
        public bool Bit01_Reserved { get => _Bit01; private set => _Bit01 = value; }
        public bool Bit02_Reserved { get => _Bit02; private set => _Bit02 = value; }
        public bool Bit03_Reserved { get => _Bit03; private set => _Bit03 = value; }
        public bool Bit04_BufferSizeLimit { get => _Bit04; private set => _Bit04 = value; }
        public bool Bit05_TailOfLoggerIsIncluded { get => _Bit05; private set => _Bit05 = value; }
        public bool Bit06_HeadOfLoggerIsIncluded { get => _Bit06; private set => _Bit06 = value; }
        public bool Bit07_IdNotSupported { get => _Bit07; private set => _Bit07 = value; }

        /// <summary>
        /// Assigned only in the constructor, and returned as it is by ToString.
        /// </summary>
        private string _ToString = "";

        public override string ToString()
        {
            return _ToString;
        }
    }
}
