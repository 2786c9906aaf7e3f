/*
 * Sets up and drives the application shell. The constructor fixes the culture, fills the Unity
 * container with services, view models and views, and maps view-model namespaces to view
 * namespaces for Caliburn.Micro's locators. OnStart picks the first page: the licensing page, the
 * new-version page or the login flow. OnResume can reopen the login flow. After a successful
 * login, the callback cleans the user id, shows the singleton MainView and publishes the id.
 * PrepareViewFirst registers one navigation adapter under several keys, and the back-button
 * handlers resolve it later.
 */
namespace PeldaVex
{
	using System;
	using System.CodeDom.Compiler;
	using System.Drawing;
	using System.Linq;
	using System.Reflection;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Xml.Serialization;
	using Caliburn.Micro;
	using Caliburn.Micro.Xamarin.Forms;
	using Keystone.Ports;
	using Microsoft.AppCenter;
	using Microsoft.AppCenter.Analytics;
	using Microsoft.AppCenter.Crashes;
	using PeldaVex.Common;
	using PeldaVex.Common.ViewModels;
	using PeldaVex.ConfigView;
	using PeldaVex.LogView;
	using PeldaVex.LogView.Common;
	using PeldaVex.Mobile.Login.Helpers;
	using PeldaVex.Views;
	using PeldaVex.Interfaces;
	using PeldaVex.ViewModels;
	using Unity;
	using Unity.Resolution;
	using Xamarin.Essentials;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using PeldaVex.Mobile.Login.Models;
	// PeldaVex.Common.ViewModels has a MainViewModel too; the app's is this one.
	using MainViewModel = PeldaVex.ViewModels.MainViewModel;
	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : FormsApplication
	{
		/// <summary>
		/// Set in the constructor and used later by PrepareViewFirst and both back-button handlers
		/// to register and resolve the navigation adapter.
		/// </summary>
		private readonly IUnityContainer _unityContainer;

		public App(IUnityContainer unityContainer)
		{
			InitializeComponent();
			ActionMessage.ThrowsExceptions = false;
			// The culture is set as the default for threads started later and also on the current
			// thread, which already exists, so dates and numbers format as en-GB whatever the
			// device locale.
			var cultureInfo = new System.Globalization.CultureInfo("en-GB");
			System.Globalization.CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
			System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
			Thread.CurrentThread.CurrentCulture = cultureInfo;
			Thread.CurrentThread.CurrentUICulture = cultureInfo;

			try
			{
				_unityContainer = unityContainer;

				// A failure in any registration below is reported to App Center and skips every
				// registration after it, but the constructor still returns normally.
				try
				{
					_unityContainer.AddNewExtension<LogView.Mobile.Dependencies.LogViewContainerExtension>();
					_unityContainer.AddNewExtension<ConfigView.Mobile.Dependencies.ConfigViewContainerExtention>();

					Initialize();

					_unityContainer.RegisterType<IDialogService, Services.DialogService>();
					_unityContainer.RegisterType<ITaskTab, StandardLoggerTab>();

					// The named "ActivityLog" registration selects the three-parameter
					// constructor, while the unnamed one below selects the six-parameter
					// constructor. Resolving by name therefore yields the shorter one.
					_unityContainer.RegisterType<TasksViewModel>(name: "ActivityLog", Invoke.Constructor(Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter()));

					_unityContainer.RegisterType<TasksViewModel>(Invoke.Constructor(Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter()));

					// Same pattern as TasksViewModel: the unnamed registration uses five
					// parameters and "ActivityLog" uses three.
					_unityContainer.RegisterType<ConfigurationViewModel>(Invoke.Constructor(Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter()));

					_unityContainer.RegisterType<ConfigurationViewModel>(name: "ActivityLog", Invoke.Constructor(Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter()));

					// Registered as a singleton so that every consumer shares one event service.
					_unityContainer.RegisterType<ITrackEvents, Services.EventService>(TypeLifetime.Singleton);

					_unityContainer.RegisterType<IShareFiles, FileShare>();

					_unityContainer.RegisterType<ClsMain>();
					_unityContainer.RegisterType<ConfigurationCommunication>();
					// Singleton, so publishers such as the login callback and all subscribers use
					// the same aggregator.
					_unityContainer.RegisterType<Caliburn.Micro.IEventAggregator, Caliburn.Micro.EventAggregator>(TypeLifetime.Singleton);

					// Views in PeldaVex.Views find their view models in PeldaVex.ViewModels, with
					// the "View" suffix swapped for the view-model suffix.
					ViewModelLocator.AddNamespaceMapping("PeldaVex.Views", "PeldaVex.ViewModels", "View");
					// PeldaVex.Common.ViewModels is mapped both here and to
					// PeldaVex.ConfigView.Mobile further down, so the locator has two candidate
					// view namespaces for it.
					ViewLocator.AddNamespaceMapping("PeldaVex.Common.ViewModels", "PeldaVex.Views", "View");
					ViewLocator.AddNamespaceMapping("PeldaVex.Module.Common.ViewModels", "PeldaVex.Module.Common.Mobile.Views", "View");

					ViewLocator.AddNamespaceMapping("PeldaVex.LogView", "PeldaVex.LogView.Mobile", "View");
					ViewLocator.AddNamespaceMapping("PeldaVex.ConfigView", "PeldaVex.ConfigView.Mobile", "View");
					ViewLocator.AddNamespaceMapping("PeldaVex.Common.ViewModels", "PeldaVex.ConfigView.Mobile", "View");

					// A saved port is restored only when none is set yet. If nothing was saved,
					// the port becomes an empty string.
					if (ComportPicker.CurrentPort == null)
					{
						ComportPicker.CurrentPort =
							Xamarin.Essentials.Preferences.Get(
								"SelectedComport", "");
					}

					// Automatic port selection defaults to on when no preference has been stored.
					ComportPicker.AutoFindPort =
						Xamarin.Essentials.Preferences.Get(
							"Comport_AutomaticSelection", true);

					// These singletons make repeated logins reuse the same MainView and
					// MainViewModel instead of building new ones.
					_unityContainer.RegisterType<NavigationPage>(TypeLifetime.Singleton);

					_unityContainer.RegisterType<MainViewModel>(TypeLifetime.Singleton);
					_unityContainer.RegisterType<MainView>(TypeLifetime.Singleton);
				}
				catch (Exception ex)
				{
					Crashes.TrackError(ex);
				}
			}
			catch (Exception ep)
			{
				Crashes.TrackError(ep);
				return;
			}
		}

		protected override void OnResume()
		{
			// Nothing happens on resume until licensing is accepted. The login flow is also
			// skipped while a signup is in progress.
			if (LogView.Common.Preferences.GeneralLicensingConditionsAccepted)
			{
				if (GeneralHelpers.SignupClicked)
				{
					return;
				}
				if (LoginMaster.UserNeedToEnterPin() == true)
					ShowLogin();
			}
		}

		public void ShowLogin()
		{
			// A known user gets the PIN page, and anyone else gets the full login page. Both pages
			// receive the same completion callback.
			if (PeldaVex.Mobile.Login.Helpers.LoginMaster.CheckForUser() == true)
			{
				MainPage = new NavigationPage(PeldaVex.Mobile.Login.Helpers.LoginMaster.GetPincodePage(new Func<User, Task>(async (User U) => {
					// The id is cleaned first, so the view model and subscribers only ever see the
					// slash-free form.
					U.UserId = RemoveSlashesInUsersLocalAppPath(U.UserId);
					// The view change is marshalled to the UI thread and awaited, so MainView and
					// its view model exist before the user is assigned.
					await Device.InvokeOnMainThreadAsync(new Action(ShowMainView));
					IoC.Get<MainViewModel>().CurrentUser.User = U;
					// Subscribers that handle string messages receive the cleaned user id.
					await IoC.Get<IEventAggregator>().PublishOnBackgroundThreadAsync(U.UserId);
					return;
				})));
			}
			else
			{
				MainPage = new NavigationPage(PeldaVex.Mobile.Login.Helpers.LoginMaster.GetLoginPage(new Func<User, Task>(async (User U) => {
					U.UserId = RemoveSlashesInUsersLocalAppPath(U.UserId);
					await Device.InvokeOnMainThreadAsync(new Action(ShowMainView));
					IoC.Get<MainViewModel>().CurrentUser.User = U;
					await IoC.Get<IEventAggregator>().PublishOnBackgroundThreadAsync(U.UserId);
					return;
				})));
			}
		}

		/// <summary>
		/// Example: "ab/cd" becomes "abcd". On the first launch of this version, the nested folder
		/// LocalApplicationData/ab/cd is moved to LocalApplicationData/abcd. An id without '/' is
		/// returned unchanged.
		/// </summary>
		public string RemoveSlashesInUsersLocalAppPath(string userid)
		{
			if (userid.Contains('/'))
			{

				var cleanUserId = userid.Replace("/", string.Empty);
				// This relies on VersionTracking.Track having run in OnStart. On later launches,
				// only the cleaned id is returned.
				if (VersionTracking.IsFirstLaunchForCurrentVersion)
				{
					// Directory.Move throws if the target already exists, so when a "abcd" folder
					// is already present no move is made.
					if (System.IO.Directory.Exists(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), userid))
						&& !System.IO.Directory.Exists(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), cleanUserId)))
					{
						System.IO.Directory.Move(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), userid), System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), cleanUserId));
					}
				}
				return cleanUserId;
			}
			else
			{
				return userid;
			}
		}

		protected override void OnSleep()
		{
			base.OnSleep();
		}
		protected override async void OnStart()
		{
			// Track must run before any IsFirstLaunch query here or in
			// RemoveSlashesInUsersLocalAppPath.
			VersionTracking.Track();
			// Lets the login component restart this login flow later, whichever page comes first.
			LoginMaster.RestartLogin = new Action(ShowLogin);
			// The licensing page takes priority over the new-version page, and login comes only
			// when neither applies.
			if (VersionTracking.IsFirstLaunchEver || !LogView.Common.Preferences.GeneralLicensingConditionsAccepted)
			{
				await this.DisplayRootViewForAsync<AcceptGeneralLicensingConditionsViewModel>();
			}
			else if (VersionTracking.IsFirstLaunchForCurrentVersion)
			{
				ShowFirstLaunchForCurrentVersion();
			}
			else
			{
				ShowLogin();
			}
		}

		public void ShowFirstLaunchForCurrentVersion()
		{
			// The returned task is not awaited, so this method returns before the page is shown.
			this.DisplayRootViewForAsync<FirstLaunchForCurrentVersionViewModel>();
		}

		public void ShowMainView()
		{
			this.DisplayRootView(IoC.Get<MainView>());
		}

		public void ShowMyMidenoLogin()
		{
			this.DisplayRootViewForAsync<MyMidenoLoginViewModel>();
		}

		protected override void PrepareViewFirst(NavigationPage navigationPage)
		{
			navigationPage.BarTextColor = (Xamarin.Forms.Color)Xamarin.Essentials.ColorConverters.FromHex("#009CA6");
			navigationPage.BarBackgroundColor = (Xamarin.Forms.Color)Xamarin.Essentials.ColorConverters.FromHex("#EFEFEF");
			// The same adapter instance is registered under five keys, so navigation through any
			// interface and the back handlers all act on one stack.
			var extendedNavigationPageAdapter = new ExtendedNavigationPageAdapter(navigationPage);
			_unityContainer.RegisterInstance(typeof(Caliburn.Micro.Xamarin.Forms.INavigationService), extendedNavigationPageAdapter, InstanceLifetime.Singleton);
			_unityContainer.RegisterInstance(typeof(IExtendedNavigationService), extendedNavigationPageAdapter, InstanceLifetime.Singleton);
			_unityContainer.RegisterInstance(typeof(Interfaces.INavigationService), extendedNavigationPageAdapter, InstanceLifetime.Singleton);
			_unityContainer.RegisterInstance(typeof(Interfaces.IExtendedNavigationService), extendedNavigationPageAdapter, InstanceLifetime.Singleton);
			_unityContainer.RegisterInstance(extendedNavigationPageAdapter, InstanceLifetime.Singleton);
		}

		protected override void PrepareViewFirst()
		{
			base.PrepareViewFirst();
		}

		/// <summary>
		/// Only the argument's type is used. A fresh instance of that type is resolved from IoC,
		/// then its view is located, bound and activated if it supports IActivate. A view that is
		/// not a Page throws NotSupportedException.
		/// </summary>
		protected async Task DisplayRootViewForAsync(MainPageViewModel masterDetailViewModel)
		{
			var viewModelName = masterDetailViewModel.GetType();
			var viewModel =
				IoC.GetInstance(viewModelName, null);

			var view = ViewLocator.LocateForModel(
				viewModel, null, null);

			var target = view as Page;

			if (target == null)
			{
				throw new NotSupportedException(
					$"{view.GetType()} does not inherit from {typeof(Page)}.");
			}

			ViewModelBinder.Bind(viewModel, view, null);

			if (viewModel is IActivate) await ((IActivate)viewModel).ActivateAsync();

			MainPage = target;
		}

		protected void DisplayRootView<T>(T viewType)
			where T : MasterDetailPage
		{
			// One root navigation page for the app's life: the main view model, a singleton, keeps
			// the navigation service of the first one.
			if (RootNavigationPage == null)
				this.PrepareViewFirst();

			// The detail is reassigned only when it differs, so a MainView shown again keeps its
			// current navigation page.
			if (viewType.Detail != RootNavigationPage)
			{
				viewType.Detail = RootNavigationPage;
			}

			// The view model is found from the view through the namespace mappings registered in
			// the constructor, then bound to it.
			var viewModel = ViewModelLocator.LocateForView(viewType);

			ViewModelBinder.Bind(viewModel, viewType, null);

			MainPage = viewType;
		}


		/// <summary>
		/// Returns true when the adapter is at its root. Otherwise it starts a back navigation
		/// without awaiting it and returns false.
		/// </summary>
		public bool OnBackPressed()
		{
			var extendedNavigationPageAdapter = _unityContainer.Resolve<ExtendedNavigationPageAdapter>();
			if (extendedNavigationPageAdapter.IsRoot)
				return true;
			_ = extendedNavigationPageAdapter.GoBackWithOutCloseAsync(true);
			return false;
		}

		public Task<bool> OnSoftwareBackPressed()
		{
			var extendedNavigationPageAdapter = _unityContainer.Resolve<ExtendedNavigationPageAdapter>();
			// Returns the adapter's CanCloseAsync result unchanged.
			return extendedNavigationPageAdapter.CanCloseAsync();
		}

	}
}
