/*
 * Code-behind for a XAML page derived from CustomTabbedPage, with its markup compiled at build
 * time.
 */
using PeldaVex.Common;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace PeldaVex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceView : CustomRenderer.CustomTabbedPage
    {
        public DeviceView()
        {
            // Builds the page from its compiled XAML; named controls stay null until this returns.
            InitializeComponent();
        }
    }
}
