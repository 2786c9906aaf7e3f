using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using Metertool.Localization;
using PeldaVex.ConfigView;
using PeldaVex.ConfigView.Mobile;
using PeldaVex.Host;
using Xamarin.Forms;
using Xunit;

namespace PeldaVex.Tests.ConfigViewMobile
{
    public partial class ConfigurationViewTests
    {
        private static async Task WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
                await Task.Delay(100);
            Assert.True(condition());
        }

        /// <summary>
        /// App's mappings find 002's ConfigurationView, its meter card and one view per tab; Read
        /// reads the meter again and Write sends a changed customer number to it.
        /// </summary>
        [Fact]
        public async Task ConfigurationViewIsFoundBoundAndItsButtonsReadAndWrite()
        {
            FormsPlatform.Init();
            if (!AssemblySource.Instance.Contains(typeof(ConfigurationView).Assembly))
                AssemblySource.Instance.Add(typeof(ConfigurationView).Assembly);
            ViewLocator.AddNamespaceMapping("PeldaVex.ConfigView", "PeldaVex.ConfigView.Mobile", "View");
            ViewLocator.AddNamespaceMapping("PeldaVex.Common.ViewModels", "PeldaVex.ConfigView.Mobile", "View");
            var config = await Connect();
            await ((IActivate)config).ActivateAsync(CancellationToken.None);
            await WaitFor(() => config.CanWriteData && !config.IsReading);
            var customerNo = config.Items.OfType<StandardTabViewModel>().Single(t => t.Name == Resources.CustomerNo).RegisterItems[0];

            ConfigurationView view = null;
            await Device.InvokeOnMainThreadAsync(() =>
            {
                view = Assert.IsType<ConfigurationView>(ViewLocator.LocateForModel(config, null, null));
                ViewModelBinder.Bind(config, view, null);
            });
            var tabViews = view.FindByName<StackLayout>("Tabs").Children.Select(t => ((ContentView)((StackLayout)t).Children[1]).Content).ToList();
            Assert.Equal(config.DisplayName, view.Title);
            Assert.IsType<MeterView>(((ContentView)((StackLayout)view.Content).Children[0]).Content);
            Assert.Equal(config.Items.Count, tabViews.Count);
            Assert.IsType<DateAndTimeView>(tabViews[0]);
            Assert.DoesNotContain(tabViews, v => v is Label);

            customerNo.Value = 42;
            await Device.InvokeOnMainThreadAsync(() => view.FindByName<Button>("ReadButton").SendClicked());
            await WaitFor(() => customerNo.Value == 12345678m && config.CanWriteData && !config.IsReading);

            customerNo.Value = 42;
            await Device.InvokeOnMainThreadAsync(() => view.FindByName<Button>("WriteButton").SendClicked());
            await WaitFor(() => _port.Meter.Registers[1010].ToNumber() == 42m && config.CanReadData);
            Assert.Empty(_dialogs.Messages);
        }
    }
}
