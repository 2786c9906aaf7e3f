/*
 * Merges Caliburn.Micro's Xamarin.Forms navigation service with a second navigation interface and
 * adds navigation by instance.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PeldaVex
{
    public interface IExtendedNavigationService : Caliburn.Micro.Xamarin.Forms.INavigationService, Interfaces.IExtendedNavigationService
    {
        Task NavigateToViewModelAsync<T>(T viewModel, bool animated = true);

        Task NavigateToViewModelAsync<T>(T viewModel, string context, bool animated = true);

        /// <summary>
        /// The Page constraint limits this to Xamarin.Forms page instances.
        /// </summary>
        Task NavigateToViewAsync<T>(T view, bool animated = true) where T : Page;
    }
}
