/*
 * Edits the T offset as a single decimal, reading and writing it through the wrapped tab as a
 * one-element list. The value can also come from a continuous QR scan, whose result handler parses
 * it and stops scanning. Serialization uses key 345, the same number as register 0x159 in
 * TOffsetTab.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Metertool.Localization;
using ZXing.Mobile;

namespace PeldaVex.ConfigView
{
    public class TOffsetViewModel : RegisterViewModel
    {
        private decimal _tOffset;

        public TOffsetViewModel(TOffsetTab tOffsetTab) : base(tOffsetTab)
        {
            RegisterState = RegisterState.NotInitialized;
        }

        public decimal TOffset
        {
            get => _tOffset;
            set
            {
                // Set returns true only when the value differs, so only a real change marks
                // ValueChanged. Reads through GetValue take this path too.
                if(Set(ref _tOffset, value))
                {
                    RegisterState = RegisterState.ValueChanged;
                }
            }
        }

        public override bool GetValue(out string errorMessage, out string stackTraceIfError)
        {
            var success = _register.GetValue(out var value, out errorMessage, out stackTraceIfError);

            if (success)
            {
                TOffset = ((List<decimal>)value)[0];
            }

            return success;
        }

        public override bool SetValue(out string errorMessage, out string stackTraceIfError)
        {
            var success = _register.SetValue(new List<decimal>{TOffset}, out errorMessage, out stackTraceIfError);

            // FirstValue is kept only on success; RegisterState is not changed here.
            if(success)
            {
                FirstValue = TOffset;
            }

            return success;
        }

        public override void SerializeValue(Dictionary<string, string> values)
        {
            var value = TOffset;
            // Formatted with the current culture, unlike the invariant culture used in
            // StandardTabViewModel.
            values.Add(345.ToString(), value.ToString());
        }

        public override void DeserializeValue(Dictionary<string, string> values)
        {
            if (values.TryGetValue(345.ToString(), out var strValue))
            {
                // Convert.ToDecimal also parses with the current culture and throws on text that
                // is not a number.
                TOffset = Convert.ToDecimal(strValue);
            }
        }

        private MobileBarcodeScanner scanner;
        public async void OpenCameraAndScanQr()
        {
            scanner = new MobileBarcodeScanner
            {
                UseCustomOverlay = false,
                TopText = Resources.ScanQRHeader,
                BottomText = Resources.ScanQRHelp
            };


            var options = new MobileBarcodeScanningOptions
            {
                DelayBetweenContinuousScans = 1000
            };

            // Results reach HandleScanResult repeatedly, with a 1000 ms delay between scans, until
            // the scanner is cancelled.
            scanner.ScanContinuously(options, HandleScanResult);

        }
        

        private void HandleScanResult(ZXing.Result r)
        {
            if (r is null) return;
            if (r.Text.Contains("TOFF"))
            {
                Regex regex = new Regex(@"\((TOFF[^)]+)\)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                // The bracketed TOFF part is taken, then every character from the set ( T O F ) :
                // and space is removed, so "(TOFF: 1.5)" becomes "1.5".
                var y = Regex.Replace(regex.Match(r.Text).Value, @"[(TOFF): ]?", string.Empty);
                // Text that is not a number is ignored and scanning goes on.
                if (decimal.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out var tOffset))
                {
                    TOffset = tOffset;
                    scanner.Cancel();
                }
            }
        }
    }
}
