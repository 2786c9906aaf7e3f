/*
 * Extends ILog with format-string methods for frames at the physical, data-link and application
 * layers.
 */
namespace Keystone.Utilities.Log
{
    public interface ILogFrame : ILog
    {
        void PhlFrame(string format, params object[] args);

        void DllFrame(string format, params object[] args);

        void AplFrame(string format, params object[] args);
    }
}
