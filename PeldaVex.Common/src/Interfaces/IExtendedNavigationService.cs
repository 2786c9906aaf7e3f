using System.Threading.Tasks;

namespace PeldaVex.Interfaces
{
    /// <summary>
    /// Navigates to an existing view model instance; the context overload picks a context-specific
    /// view. PeldaVex.IExtendedNavigationService adds the Caliburn navigation on top of it.
    /// </summary>
    public interface IExtendedNavigationService : INavigationService
    {
        Task NavigateToViewModelAsync<T>(T viewModel, bool animated = true);

        Task NavigateToViewModelAsync<T>(T viewModel, string context, bool animated = true);
    }
}
