using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Keystone.Ports;
using MeterSimulator;
using PeldaVex.Common;
using PeldaVex.Common.ViewModels;
using PeldaVex.ConfigView;
using PeldaVex.ConfigView.Mobile.Dependencies;
using PeldaVex.Interfaces;
using PeldaVex.Modules;
using RecordingNavigation = PeldaVex.Tests.Export.RecordingNavigation;
using PeldaVex.Tests.LogViewLayer;
using Unity;
using Unity.Injection;
using Xunit;

namespace PeldaVex.Tests.ConfigViewMobile
{
    /// <summary>
    /// The Configuration tab as the app joins it: 001's registrations in a Unity container, the
    /// connect screen probing the simulated MULTICAL 603 and opening ConfigurationViewModel.
    /// </summary>
    [Collection("Forms")]
    public partial class ConfigurationViewTests
    {
        private readonly SimulatedMeterPort _port = new SimulatedMeterPort(Path.Combine(AppContext.BaseDirectory, "meters", "MC603.json"));
        private readonly RecordingDialogs _dialogs = new RecordingDialogs();
        private readonly RecordingEvents _events = new RecordingEvents();

        /// <summary>The registrations App makes for the Configuration tab.</summary>
        private IUnityContainer Container(ComportPicker picker)
        {
            var container = new UnityContainer();
            container.AddNewExtension<ConfigViewContainerExtention>();
            container.RegisterInstance(picker);
            container.RegisterInstance<IDialogService>(_dialogs);
            container.RegisterInstance<ITrackEvents>(_events);
            container.RegisterType<ConfigurationViewModel>(Invoke.Constructor(Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter(), Resolve.Parameter()));
            return container;
        }

        private async Task<ConfigurationViewModel> Connect()
        {
            var picker = new ComportPicker(new List<INativeSerial> { _port }, null, _dialogs);
            await picker.SelectCandidateComport("", ComportPicker.PreferedPort);
            var navigation = new RecordingNavigation();
            var connect = new ConnectToMeterViewModel<IConfigViewMeter, ConfigurationViewModel>(picker, _dialogs, new UnityWrapper(Container(picker)), navigation, _events);
            var activityLog = new ActivityLog(_events);
            activityLog.SetupLog(new PeldaVex.Common.ConfigView { Path = "ConfigViewTests" });

            await connect.Connect(activityLog);

            Assert.Empty(_dialogs.Messages);
            return Assert.IsType<ConfigurationViewModel>(navigation.Pages.Last());
        }

        [Fact]
        public void EveryMeterClassIsRegisteredUnderItsName()
        {
            var container = Container(new ComportPicker(new List<INativeSerial> { _port }, null, _dialogs));
            var meterClasses = typeof(IConfigViewMeter).Assembly.GetTypes()
                .Where(t => typeof(IConfigViewMeter).IsAssignableFrom(t) && !t.IsAbstract).ToList();

            foreach (var meterClass in meterClasses)
                Assert.IsType(meterClass, container.Resolve<IConfigViewMeter>(meterClass.Name));
            Assert.Equal(meterClasses.Count, container.ResolveAll<IConfigViewMeter>().Count());
        }

        [Fact]
        public async Task ConnectOpensTheOneMeterClassOfTheSimulatedMeterType()
        {
            var config = await Connect();

            Assert.Equal("MULTICAL® 603", config.ConnectedMeter.Name);
            Assert.Equal(10, config.Items.Count);
        }
    }
}
