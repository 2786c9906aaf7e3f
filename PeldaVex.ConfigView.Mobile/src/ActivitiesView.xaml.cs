/*
 * Code-behind for a XAML view compiled at build time; the constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Caliburn.Micro.Xamarin.Forms;

namespace PeldaVex.ConfigView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitiesView
    {
        public ActivitiesView()
        {
            // Builds the markup's elements; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
