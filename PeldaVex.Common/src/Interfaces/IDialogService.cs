using System.Threading.Tasks;

namespace PeldaVex.Interfaces
{
    /// <summary>
    /// Alerts, action sheets and prompts shown on the current page.
    /// </summary>
    public interface IDialogService
    {
        Task ShowMessage(string title, string message, string cancelCaption);

        /// <summary>
        /// True when the accept button was pressed.
        /// </summary>
        Task<bool> ShowMessage(string title, string message, string cancelCaption, string acceptCaption);

        /// <summary>
        /// The text entered, or null when the prompt was cancelled.
        /// </summary>
        Task<string> ShowDialog(string title, string message, string acceptCaption, string cancelCaption);
    }
}
