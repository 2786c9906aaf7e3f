using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile
{
    /// <summary>
    /// The view Caliburn finds for PeldaVex.LogView.TasksViewModel; everything is bound in XAML.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TasksView : ContentPage
    {
        public TasksView()
        {
            InitializeComponent();
        }
    }
}
