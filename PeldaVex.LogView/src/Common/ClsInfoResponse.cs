/*
 * Decodes a status word into one get-only flag per bit, from 0 to 15, and a text summary that
 * ToString returns. The constructor writes the value in binary, padded to 16 digits, then reverses
 * the digits so index i is bit i. It sets each flag whose digit is '1' and adds the flag's label
 * to a list. It then reverses the digits back so the binary text reads most-significant first. For
 * 5, ToString gives "(5 = 0000000000000101) , Bit00_NoLogEntriesInLogger, Bit02_Reserved".
 */
using System;

namespace PeldaVex.LogView.Common
{
    public class ClsInfoResponse
    {
        public ClsInfoResponse(uint info)
        {
            // PadLeft never truncates, so a value above 0xFFFF gives more than 16 digits; indices
            // 0 to 15 are still the low bits after the reverse, and the higher bits appear only in
            // the binary text.
            char[] arrBin = Convert.ToString(info, 2).PadLeft(16, '0').ToCharArray();
            Array.Reverse(arrBin);

            // title
            string str = "";

            // Index 0 is the least significant bit, because the array was reversed.
            if (arrBin[0] == '1')
            {
                Bit00NoLogEntriesInLogger = true;
                str += ", Bit00_NoLogEntriesInLogger";
            }

            if (arrBin[1] == '1')
            {
                Bit01OutOfRange = true;
                str += ", Bit01_OutOfRange";
            }

            if (arrBin[2] == '1')
            {
                Bit02Reserved = true;
                str += ", Bit02_Reserved";
            }

            if (arrBin[3] == '1')
            {
                Bit03UnsupportedRegister = true;
                str += ", Bit03_UnsupportedRegister";
            }

            if (arrBin[4] == '1')
            {
                Bit04BufferSizeLimit = true;
                str += ", Bit04_BufferSizeLimit";
            }

            if (arrBin[5] == '1')
            {
                Bit05FormattingInLoggerChanged = true;
                str += ", Bit05_FormattingInLoggerChanged";
            }

            if (arrBin[6] == '1')
            {
                Bit06TailOfLoggerIsIncluded = true;
                str += ", Bit06_TailOfLoggerIsIncluded";
            }

            if (arrBin[7] == '1')
            {
                Bit07HeadOfLoggerIsIncluded = true;
                str += ", Bit07_HeadOfLoggerIsIncluded";
            }

            if (arrBin[8] == '1')
            {
                Bit08MemoryError = true;
                str += ", Bit08_MemoryError";
            }

            if (arrBin[9] == '1')
            {
                Bit09InvalidRequest = true;
                str += ", Bit09_InvalidRequest";
            }

            if (arrBin[10] == '1')
            {
                Bit10InternalError = true;
                str += ", Bit10_InternalError";
            }

            if (arrBin[11] == '1')
            {
                Bit11Reserved = true;
                str += ", Bit11_Reserved";
            }

            if (arrBin[12] == '1')
            {
                Bit12AccessRightsNotSufficient = true;
                str += ", Bit12_AccessRightsNotSufficient";
            }

            if (arrBin[13] == '1')
            {
                Bit13BufferSizeLimit = true;
                str += ", Bit13_BufferSizeLimit";
            }

            if (arrBin[14] == '1')
            {
                Bit14LoggerIsPending = true;
                // This label and the Bit15 label end with a trailing space, which is carried into
                // ToString.
                str += ", Bit14_LoggerIsPending ";
            }

            if (arrBin[15] == '1')
            {
                Bit15LoggerTimeIsNotIdeal = true;
                str += ", Bit15_LoggerTimeIsNotIdeal ";
            }


            // Restores the most-significant-first order, so the text matches how the number is
            // normally written in binary.
            Array.Reverse(arrBin);

            foreach (var item in arrBin)
            {
                this._toString += (item);
            }

            // The label list begins with ", ", so a value with no bits set ends in ") " followed
            // by nothing.
            this._toString = "(" + info.ToString() + " = " + _toString + ") " + str;
        }

        /// <summary>
        /// Each flag is set only in the constructor and is false unless its bit was '1'.
        /// </summary>
        public bool Bit00NoLogEntriesInLogger { get; }
        public bool Bit01OutOfRange { get; }
        public bool Bit02Reserved { get; }
        public bool Bit03UnsupportedRegister { get; }
        public bool Bit04BufferSizeLimit { get; }
        public bool Bit05FormattingInLoggerChanged { get; }
        public bool Bit06TailOfLoggerIsIncluded { get; }
        public bool Bit07HeadOfLoggerIsIncluded { get; }
        public bool Bit08MemoryError { get; }
        public bool Bit09InvalidRequest { get; }
        public bool Bit10InternalError { get; }
        public bool Bit11Reserved { get; }
        public bool Bit12AccessRightsNotSufficient { get; }
        public bool Bit13BufferSizeLimit { get; }
        public bool Bit14LoggerIsPending { get; }
        public bool Bit15LoggerTimeIsNotIdeal { get; }




        /// <summary>
        /// Built once in the constructor and returned unchanged by ToString.
        /// </summary>
        private readonly string _toString = "";

        public override string ToString()
        {
            return _toString;
        }
    }
}
