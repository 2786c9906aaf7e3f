/*
 * Boots the Android app: Initialize runs Configure, which sets up logging, App Center reporting
 * and a Unity container holding the App singleton, the serial port implementations, a Bluetooth
 * service and the sign-in client settings. Caliburn.Micro then resolves and injects objects
 * through GetInstance, GetAllInstances and BuildUp, which forward to that container. Failures
 * there are reported to App Center; resolution returns null instead of throwing. SelectAssemblies
 * names the assemblies Caliburn.Micro searches for views and view models.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using PeldaVex.Droid.Services;
using PeldaVex.Interfaces;
using Keystone.Ports;
using Keystone.Ports.Android;
using Keystone.Ports.Android.Usb;
using PeldaVex.Modules;
using PeldaVex.Mobile.Login.Models;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity;
using Unity.Injection;
using Unity.Resolution;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Android.Util;

namespace PeldaVex.Droid
{

	[Application]
	class Application : CaliburnApplication
    {
		public static string ClientId = "00000000-0000-0000-0000-000000000000";
		/// <summary>
		/// The MsalActivity intent filter repeats this scheme as a literal, so changing ClientId
		/// means changing that attribute too.
		/// </summary>
		public static string MsalDatascheme = "msal" + ClientId;
		public static string Authority = "https://identity-tenant.example/tfp/identity-tenant.example/B2C_1A_2_SignIn";

		private IUnityContainer _unityContainer;
		public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

		public override void OnCreate()
		{
			// Configure runs inside Initialize, so the container is ready before MainActivity
			// calls IoC.Get<App>().
			base.Initialize();
		}

		protected override void Configure()
		{
			LogManager.GetLog = type => new DebugLog(type);

			AppCenter.Start("<appcenter-app-secret>",
				   typeof(Analytics), typeof(Crashes));

			try
			{
				_unityContainer = new UnityContainer();

				// Registers the container itself so resolved types can depend on IUnityContainer.
				_unityContainer.RegisterInstance(_unityContainer);

				// Singleton, so every IoC.Get<App>() in MainActivity returns the same instance.
				_unityContainer.RegisterType<App>(TypeLifetime.Singleton);

				_unityContainer.RegisterType<IContainer, UnityWrapper>();

				// Unnamed default for INativeSerial; the concrete registration on the next line
				// gets the same constructor arguments.
				_unityContainer.RegisterType<INativeSerial, BluetoothSerialPort>(new InjectionConstructor(GetSystemService("bluetooth"), this, new List<string> { "K01", "Tes" }));
				_unityContainer.RegisterType<BluetoothSerialPort>(new InjectionConstructor(GetSystemService("bluetooth"), this, new List<string> { "K01", "Tes" }));

				var usbManager = GetSystemService(Context.UsbService) as Android.Hardware.Usb.UsbManager;
				// Named "Usb", so an unnamed INativeSerial request still yields the Bluetooth port
				// and USB needs that key.
				_unityContainer.RegisterType<INativeSerial, UsbSerialPort>("Usb", new InjectionConstructor(usbManager, this));

				// Creating and registering a context listener to keep track of the android context for the application to use when connecting with bluetooth
				var listener = new ActivityLifecycleContextListener();
				RegisterActivityLifecycleCallbacks(listener);
				_unityContainer.RegisterInstance(listener);
				// Resolve runs here, so one BluetoothSerialPort is created during Configure and
				// handed to every BluetoothService.
				_unityContainer.RegisterType<IBluetoothService, BluetoothService>(new InjectionConstructor(listener, _unityContainer.Resolve<BluetoothSerialPort>()));

				PublicClient.ClientId = ClientId;
				PublicClient.Authority = Authority;
				// The lambda reads listener.Activity when it is called, so sign-in uses whichever
				// activity is current at that moment.
				PublicClient.activity = () => listener.Activity;
			}
			catch (Exception e)
			{
				Crashes.TrackError(e);
				// Rethrown after reporting, so a failed setup stops startup.
				throw;
			}
		}

		protected override IEnumerable<Assembly> SelectAssemblies()
		{
			var assemblies = new List<Assembly>();
			assemblies.Add(typeof(App).Assembly);
			assemblies.Add(typeof(Keystone.KeystoneBase).Assembly);
			assemblies.Add(typeof(SerialPort).Assembly);
			assemblies.Add(typeof(BluetoothSerialPort).Assembly);
			assemblies.Add(typeof(PeldaVex.Mobile.Templates.DefaultTheme).Assembly);

			assemblies.Add(typeof(global::PeldaVex.LogView.Mobile.TasksView).Assembly);
			assemblies.Add(typeof(global::PeldaVex.ConfigView.Mobile.ConfigurationView).Assembly);

			return assemblies;
		}

		protected override void BuildUp(object instance)
		{
			try
			{
				_unityContainer.BuildUp(instance);
			}
			catch (Exception e)
			{
				// The error is swallowed and the instance may be left partly injected.
				Crashes.TrackError(e);
			}
		}

		protected override System.Collections.Generic.IEnumerable<object> GetAllInstances(Type service)
		{
			try
			{
				return _unityContainer.ResolveAll(service);
			}
			catch (Exception e)
			{
				Crashes.TrackError(e);
				// Callers get null rather than an exception.
				return null;
			}
		}

		protected override object GetInstance(Type service, string key)
		{
			try
			{
				return _unityContainer.Resolve(service, key);
			}
			catch (Exception e)
			{
				Crashes.TrackError(e);
				return null;
			}
		}
	}
}
