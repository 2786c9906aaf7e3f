using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using PeldaVex.Host;
using PeldaVex.Tests.Ui.Mobile;
using Xamarin.Forms;
using Xunit;

namespace PeldaVex.Tests.Ui
{
    /// <summary>Tests that set Caliburn's static state (IoC, mappings) run alone.</summary>
    [CollectionDefinition("Forms", DisableParallelization = true)]
    public class FormsCollection
    {
    }

    [Collection("Forms")]
    public class CaliburnFormsTests
    {
        public CaliburnFormsTests()
        {
            FormsPlatform.Init();
            if (!AssemblySource.Instance.Contains(typeof(ProbeViewModel).Assembly))
                AssemblySource.Instance.Add(typeof(ProbeViewModel).Assembly);
        }

        [Fact]
        public Task MessageAttachCallsTheBoundViewModelWithItsParameters()
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                var view = new ProbeView();
                var viewModel = new ProbeViewModel();
                ViewModelBinder.Bind(viewModel, view, null);

                view.FindByName<Button>("Pick").SendClicked();
                view.FindByName<Switch>("Toggle").IsToggled = true;

                Assert.Equal(new object[] { "Meter 7", true, '7' }, viewModel.Calls[0]);
                Assert.Equal(new object[] { "row 1", true }, viewModel.Calls[1]);
            });
        }

        [Fact]
        public async Task NamespaceMappingsPairViewModelAndView()
        {
            ViewLocator.AddNamespaceMapping("PeldaVex.Tests.Ui", "PeldaVex.Tests.Ui.Mobile", "View");
            ViewModelLocator.AddNamespaceMapping("PeldaVex.Tests.Ui.Mobile", "PeldaVex.Tests.Ui", "View");
            var getInstance = IoC.GetInstance;
            IoC.GetInstance = (type, key) => Activator.CreateInstance(type);
            try
            {
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    var viewModel = new ProbeViewModel();
                    var view = ViewLocator.LocateForModel(viewModel, null, null);
                    ViewModelBinder.Bind(viewModel, view, null);

                    Assert.IsType<ProbeView>(view);
                    Assert.Same(viewModel, view.BindingContext);
                    Assert.Same(view, viewModel.GetView());
                    Assert.IsType<Mobile.Probe.Wide>(ViewLocator.LocateForModel(viewModel, null, "Wide"));
                    Assert.IsType<ProbeViewModel>(ViewModelLocator.LocateForView(new ProbeView()));
                });
            }
            finally
            {
                IoC.GetInstance = getInstance;
            }
        }
    }
}
