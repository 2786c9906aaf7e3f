/*
 * Implements IDialogService by handing each call to the ExtendedNavigationPageAdapter given to the
 * constructor, with no logic of its own.
 */
using PeldaVex.Interfaces;
using System.Threading.Tasks;

namespace PeldaVex.Services
{
    class DialogService : IDialogService
    {
        ExtendedNavigationPageAdapter _navigationPageAdapter;

        public DialogService(ExtendedNavigationPageAdapter navigationPageAdapter)
        {
            _navigationPageAdapter = navigationPageAdapter;
        }

        /// <summary>
        /// Single-button message; the returned task carries no result.
        /// </summary>
        public Task ShowMessage(string title, string message, string cancelCaption)
        {
            return _navigationPageAdapter.ShowMessage(title, message, cancelCaption);
        }

        /// <summary>
        /// Callers pass the cancel caption before the accept caption, but the adapter takes accept
        /// first, so the two are swapped here; callers such as ShowMessage(title, text, No, Yes)
        /// get true when Yes is chosen.
        /// </summary>
        public Task<bool> ShowMessage(string title, string message, string cancelCaption, string acceptCaption)
        {
            return _navigationPageAdapter.ShowMessage(title, message, acceptCaption, cancelCaption);
        }

        /// <summary>
        /// The params array is forwarded as one array argument.
        /// </summary>
        public Task<string> ShowActions(string title, string acceptCaption, string cancelCaption, params string[] actions)
        {
            return _navigationPageAdapter.ShowActions(title, acceptCaption, cancelCaption, actions);
        }

        public Task<string> ShowDialog(string title, string message, string acceptCaption, string cancelCaption)
        {
            return _navigationPageAdapter.ShowDialog(title, message, acceptCaption, cancelCaption);
        }

    }
}
