// Stand-in for the Android head's Forms.Init: Xamarin.Forms platform services for a console or test process.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PeldaVex.Host
{
    /// <summary>
    /// After Init, pages, XAML, bindings, navigation, timers and animations work without a device.
    /// The Forms main thread is a dedicated UI thread: run UI work there with
    /// Device.InvokeOnMainThreadAsync (bindings updated from other threads are applied there too).
    /// </summary>
    public static class FormsPlatform
    {
        private static readonly object Gate = new object();
        private static bool _initialized;

        public static void Init()
        {
            lock (Gate)
            {
                if (_initialized)
                    return;
                _initialized = true;

                Device.PlatformServices = new PlatformServices(new UiDispatcher());
                Device.Info = new PhoneInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                // The phone's runtime has the code pages (1252 for zip entry names); .NET has them as a provider.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            }
        }

        private sealed class PlatformServices : IPlatformServices
        {
            private readonly UiDispatcher _dispatcher;

            public PlatformServices(UiDispatcher dispatcher)
            {
                _dispatcher = dispatcher;
            }

            public bool IsInvokeRequired => !_dispatcher.IsUiThread;

            public string RuntimePlatform => Device.Android;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => _dispatcher.Enqueue(action);

            public Ticker CreateTicker() => new FrameTicker(_dispatcher);

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            /// <summary>Android's sizes in device-independent units.</summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    case NamedSize.Header: return 96;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            // The app loads no image from a URI and keeps nothing in isolated storage.
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void OpenUriAction(Uri uri) => Console.WriteLine($"Open URI: {uri}");

            /// <summary>The callback runs on the UI thread after each interval until it returns false.</summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => _dispatcher.Enqueue(() =>
                {
                    if (callback())
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else
                        timer.Dispose();
                }), null, interval, Timeout.InfiniteTimeSpan);
            }

            public void QuitApplication() => Console.WriteLine("Quit application");

            // No native controls to measure: views take only the size their layout gives them.
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
        }

        /// <summary>Animation frames every 16 ms on the UI thread while an animation runs.</summary>
        private sealed class FrameTicker : Ticker
        {
            private readonly UiDispatcher _dispatcher;
            private Timer _timer;

            public FrameTicker(UiDispatcher dispatcher)
            {
                _dispatcher = dispatcher;
            }

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => _dispatcher.Enqueue(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        /// <summary>A phone screen in portrait (1080 x 1920 pixels).</summary>
        private sealed class PhoneInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 1920 / ScalingFactor);

            public override double ScalingFactor => 2.625;
        }

        private sealed class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
