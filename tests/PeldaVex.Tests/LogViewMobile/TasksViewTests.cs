using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using Keystone;
using Keystone.Ports;
using MeterSimulator;
using Metertool.Localization;
using PeldaVex.Common;
using PeldaVex.Host;
using PeldaVex.Interfaces;
using PeldaVex.LogView;
using PeldaVex.LogView.Common;
using PeldaVex.LogView.MC603;
using PeldaVex.LogView.Mobile;
using PeldaVex.LogView.Mobile.Dependencies;
using PeldaVex.Mobile.Templates;
using PeldaVex.Modules;
using PeldaVex.Tests.LogViewLayer;
using Unity;
using Unity.Injection;
using Xamarin.Forms;
using Xunit;

namespace PeldaVex.Tests.LogViewMobile
{
    /// <summary>
    /// The LogView tab as App joins it: 017's meter registrations in a Unity container, the simulated
    /// MULTICAL 603, and TasksViewModel shown by 010's TasksView through App's namespace mapping.
    /// </summary>
    [Collection("Forms")]
    public class TasksViewTests
    {
        private readonly SimulatedMeterPort _port = new SimulatedMeterPort(Path.Combine(AppContext.BaseDirectory, "meters", "MC603.json"));
        private readonly RecordingDialogs _dialogs = new RecordingDialogs();
        private readonly NavigationPage _navigationPage = new NavigationPage();

        public TasksViewTests()
        {
            FormsPlatform.Init();
            if (!AssemblySource.Instance.Contains(typeof(TasksView).Assembly))
                AssemblySource.Instance.Add(typeof(TasksView).Assembly);
            ViewLocator.AddNamespaceMapping("PeldaVex.LogView", "PeldaVex.LogView.Mobile", "View");
        }

        /// <summary>The registrations App makes for the LogView tab.</summary>
        private IUnityContainer Container()
        {
            var container = new UnityContainer();
            container.AddNewExtension<LogViewContainerExtension>();
            container.RegisterInstance(new ComportPicker(new List<INativeSerial> { _port }, null, _dialogs));
            container.RegisterInstance<IDialogService>(_dialogs);
            container.RegisterInstance<ITrackEvents>(new RecordingEvents());
            container.RegisterInstance<Interfaces.IExtendedNavigationService>(new ExtendedNavigationPageAdapter(_navigationPage));
            container.RegisterType<ClsMain>();
            container.RegisterType<TasksViewModel>(Invoke.Constructor(Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter()));
            return container;
        }

        /// <summary>
        /// The meter screen with the daily logger of the MULTICAL 603, as InitializeLoggers adds it.
        /// </summary>
        private (TasksViewModel, StandardLoggerViewModel) MeterScreen(IUnityContainer container)
        {
            var tasks = new UnityWrapper(container).Get<TasksViewModel, ILogViewMeter, ActivityLog>(container.Resolve<ILogViewMeter>("MC603"), new ActivityLog(null));
            var tab = ClsMeters.FullList().Single(t => t.LoggerName == EnumLoggerName.DailyLog);
            var daily = new StandardLoggerViewModel(tab, new List<(string, object)>(), new List<uint>(), container.Resolve<ClsMain>(), _dialogs, new ActivityLog(null), null);
            daily.AvailableRegisters.AddRange(tab.LoggerSettings.RegisterList().Take(3).Select(r => new RegisterSelection { Register = r }));
            tasks.Items.Add(daily);
            return (tasks, daily);
        }

        [Fact]
        public void EveryMeterClassIsRegisteredUnderItsNameAndOneAnswersTheSimulatedMeter()
        {
            var container = Container();
            var meterClasses = typeof(ILogViewMeter).Assembly.GetTypes().Where(t => typeof(ILogViewMeter).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            foreach (var meterClass in meterClasses)
                Assert.IsType(meterClass, container.Resolve<ILogViewMeter>(meterClass.Name));

            var module = new KeystoneBaseModule(SimulatedMeterPort.SimulatedPortName, 1200, 1u, 4000, _port, StopBits.Two, null);
            module.SetBasicAddress(0x3F);
            Assert.True(module.GetType(out List<byte> lid, out string error, out _), error);
            var meterType = (ushort)((lid[0] << 8) | lid[1]);

            var meters = new UnityWrapper(container).GetAll<ILogViewMeter>().ToList();
            Assert.Equal(meterClasses.Count, meters.Count);
            Assert.IsType<MC603>(Assert.Single(meters, m => m.SupportedMeterTypes.Contains(meterType)));
        }

        [Fact]
        public async Task TasksViewIsFoundBoundAndItsButtonsReachTheirActions()
        {
            var container = Container();
            await container.Resolve<ComportPicker>().SelectCandidateComport("", ComportPicker.PreferedPort);
            var (tasks, daily) = MeterScreen(container);
            await ((IActivate)daily).ActivateAsync(CancellationToken.None);
            await Device.InvokeOnMainThreadAsync(() =>
            {
                var view = Assert.IsType<TasksView>(ViewLocator.LocateForModel(tasks, null, null));
                ViewModelBinder.Bind(tasks, view, null);
                Assert.Equal(tasks.DisplayName, view.Title);

                view.FindByName<Picker>("LoggerPicker").SelectedItem = daily;
                Assert.Same(daily, tasks.ActiveItem);

                view.FindByName<Button>("SelectAllButton").SendClicked();
                Assert.All(daily.AvailableRegisters, r => Assert.True(r.Selected));
                view.FindByName<Button>("SelectNoneButton").SendClicked();
                Assert.All(daily.AvailableRegisters, r => Assert.False(r.Selected));
                view.FindByName<Button>("ReadButton").SendClicked();
                Assert.Equal((Resources.SelectRegisters, Resources.SelectOneOrMoreRegisters), Assert.Single(_dialogs.Messages));
            });
        }

        [Fact]
        public Task TappingALoggerOpensItsTabbedPage()
        {
            var (tasks, daily) = MeterScreen(Container());
            return Device.InvokeOnMainThreadAsync(() =>
            {
                Application.Current = new Application();
                Application.Current.Resources.MergedDictionaries.Add(new DefaultTheme());
                _navigationPage.PushAsync(new ContentPage());
                var view = (TasksView)ViewLocator.LocateForModel(tasks, null, null);
                ViewModelBinder.Bind(tasks, view, null);

                view.FindByName<CollectionView>("LoggerList").SelectedItem = daily;

                var page = Assert.IsType<PeldaVex.LogView.Mobile.StandardLogger.Tabbed>(_navigationPage.CurrentPage);
                Assert.Same(daily, page.BindingContext);
                Assert.Equal(2, _navigationPage.Navigation.NavigationStack.Count);
                Assert.Null(view.FindByName<CollectionView>("LoggerList").SelectedItem);
                Assert.Equal(5, page.Children.Count);
            });
        }
    }
}
