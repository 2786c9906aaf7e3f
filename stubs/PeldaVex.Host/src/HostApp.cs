// Stand-in for the Android head (PeldaVex.Droid): its Application (Configure, SelectAssemblies, Caliburn's IoC) and MainActivity (OnCreate, the back key).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using Keystone.Ports;
using MeterSimulator;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using PeldaVex.Interfaces;
using PeldaVex.Mobile.Login.Models;
using PeldaVex.Modules;
using Unity;
using Unity.Injection;
using Xamarin.Forms;

namespace PeldaVex.Host
{
    /// <summary>
    /// Start sets the app up as the Android head does, in its order, and starts it on the UI thread.
    /// Program.Main and the tests start the app through it.
    /// </summary>
    public static class HostApp
    {
        /// <summary>When set, the USB eye is unplugged: the "Usb" port is registered with Attached false.</summary>
        public const string UsbUnpluggedSetting = "PELDAVEX_USB_UNPLUGGED";

        public static string ClientId = "00000000-0000-0000-0000-000000000000";
        public static string Authority = "https://identity-tenant.example/tfp/identity-tenant.example/B2C_1A_2_SignIn";

        /// <summary>The container of the last start.</summary>
        public static IUnityContainer Container { get; private set; }

        /// <summary>
        /// Application.OnCreate (Caliburn's runtime: assemblies, Configure, IoC), then
        /// MainActivity.OnCreate: Forms, the App from IoC, LoadApplication. Returns once OnStart has run.
        /// </summary>
        public static App Start()
        {
            foreach (var assembly in SelectAssemblies())
            {
                if (!AssemblySource.Instance.Contains(assembly))
                    AssemblySource.Instance.Add(assembly);
            }
            var container = Configure();
            Container = container;
            IoC.GetInstance = (service, key) => Try(() => container.Resolve(service, key));
            IoC.GetAllInstances = service => Try(() => container.ResolveAll(service));
            IoC.BuildUp = instance => Try(() => container.BuildUp(instance));

            Device.SetFlags(new[] { "SwipeView_Experimental", "Expander_Experimental", "RadioButton_Experimental" });
            FormsPlatform.Init();
            Dialogs.Listen();

            return Device.InvokeOnMainThreadAsync(() =>
            {
                var app = IoC.Get<App>();
                Application.Current = app;
                Pages.Watch(app);
                app.SendStart();
                return app;
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// The back key, as PeldaVex.Droid's MainActivity hands it (and the toolbar's up button) to
        /// App.OnBackPressed; the pop that follows goes through only once App.OnSoftwareBackPressed
        /// agrees, the check of PeldaVex.Droid's navigation renderer (see Pages). True when the app was at its
        /// root, where the phone shows its home screen.
        /// </summary>
        public static Task<bool> Back()
        {
            return Device.InvokeOnMainThreadAsync(() => IoC.Get<App>().OnBackPressed());
        }

        /// <summary>PeldaVex.Droid's registrations, with stand-ins for the Android ports and Bluetooth.</summary>
        private static IUnityContainer Configure()
        {
            LogManager.GetLog = type => new DebugLog(type);

            AppCenter.Start("<appcenter-app-secret>", typeof(Analytics), typeof(Crashes));

            IUnityContainer unityContainer = new UnityContainer();
            unityContainer.RegisterInstance(unityContainer);
            unityContainer.RegisterType<App>(TypeLifetime.Singleton);
            unityContainer.RegisterType<IContainer, UnityWrapper>();
            // A simulated port holds its meter's state, so each registration is one port and meter for the run.
            unityContainer.RegisterType<INativeSerial, BluetoothSerialPort>(TypeLifetime.Singleton, new InjectionConstructor());
            unityContainer.RegisterType<INativeSerial, SimulatedMeterPort>("Usb", TypeLifetime.Singleton, new InjectionConstructor(),
                new InjectionProperty(nameof(SimulatedMeterPort.Attached), string.IsNullOrEmpty(Environment.GetEnvironmentVariable(UsbUnpluggedSetting))));
            unityContainer.RegisterInstance<IBluetoothService>(new BluetoothService());

            PublicClient.ClientId = ClientId;
            PublicClient.Authority = Authority;
            PublicClient.activity = () => null;
            return unityContainer;
        }

        /// <summary>PeldaVex.Droid's list; the simulated meter's assembly stands where the Android ports' stood.</summary>
        private static IEnumerable<Assembly> SelectAssemblies()
        {
            return new[]
            {
                typeof(App).Assembly,
                typeof(Keystone.KeystoneBase).Assembly,
                typeof(SerialPort).Assembly,
                typeof(SimulatedMeterPort).Assembly,
                typeof(PeldaVex.Mobile.Templates.DefaultTheme).Assembly,
                typeof(PeldaVex.LogView.Mobile.TasksView).Assembly,
                typeof(PeldaVex.ConfigView.Mobile.ConfigurationView).Assembly,
            };
        }

        /// <summary>As PeldaVex.Droid: an error is reported and the caller gets null.</summary>
        private static T Try<T>(Func<T> resolve) where T : class
        {
            try
            {
                return resolve();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                return null;
            }
        }

        private static void Try(System.Action buildUp)
        {
            try
            {
                buildUp();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }
    }
}
