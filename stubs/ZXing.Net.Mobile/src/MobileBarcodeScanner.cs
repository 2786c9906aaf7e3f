// Stands in for ZXing.Net.Mobile's camera scanner: the camera's picture is the image file that PELDAVEX_SCAN_IMAGE names.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using StbImageSharp;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        /// <summary>Milliseconds to wait after a code is found before looking for the next one.</summary>
        public int DelayBetweenContinuousScans { get; set; } = 1000;
    }

    public class MobileBarcodeScanner
    {
        /// <summary>Environment setting naming the image (PNG, JPEG, BMP, GIF or TGA) the camera sees.</summary>
        public const string ImageSetting = "PELDAVEX_SCAN_IMAGE";

        private const int FrameInterval = 100;

        private CancellationTokenSource _scanning;

        public bool UseCustomOverlay { get; set; }

        public string TopText { get; set; }

        public string BottomText { get; set; }

        /// <summary>
        /// Looks at one frame every 100 ms until Cancel is called and hands each code found to the
        /// handler. The image is read again for every frame, so it may change while scanning.
        /// </summary>
        public void ScanContinuously(MobileBarcodeScanningOptions options, Action<Result> scanHandler)
        {
            Cancel();
            var scanning = _scanning = new CancellationTokenSource();
            var delayAfterCode = Math.Max(options?.DelayBetweenContinuousScans ?? 0, FrameInterval);
            var reader = new BarcodeReaderGeneric { AutoRotate = true };
            reader.Options.TryHarder = true;
            Task.Run(async () =>
            {
                try
                {
                    while (!scanning.IsCancellationRequested)
                    {
                        var result = DecodeFrame(reader);
                        if (result != null && !scanning.IsCancellationRequested)
                            scanHandler(result);
                        await Task.Delay(result != null ? delayAfterCode : FrameInterval, scanning.Token);
                    }
                }
                catch (OperationCanceledException)
                {
                }
            });
        }

        public void Cancel()
        {
            _scanning?.Cancel();
        }

        /// <summary>No image, or one that can't be read, is a frame with no code in it.</summary>
        private static Result DecodeFrame(BarcodeReaderGeneric reader)
        {
            var path = Environment.GetEnvironmentVariable(ImageSetting);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            try
            {
                var image = ImageResult.FromMemory(File.ReadAllBytes(path), ColorComponents.RedGreenBlueAlpha);
                return reader.Decode(new RGBLuminanceSource(image.Data, image.Width, image.Height, RGBLuminanceSource.BitmapFormat.RGBA32));
            }
            catch (Exception e) when (e is IOException || e is InvalidOperationException || e is ArgumentException)
            {
                Debug.WriteLine($"MobileBarcodeScanner: cannot read {path}: {e.Message}");
                return null;
            }
        }
    }
}
