/*
 * Contract for a settings object that can show its own dialog.
 */
namespace PeldaVex.Common.ViewModels
{
    public interface IApplicationSettings
    {
        void ShowDialog();
    }
}
