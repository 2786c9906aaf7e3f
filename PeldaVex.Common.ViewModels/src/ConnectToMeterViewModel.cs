/*
 * Keeps a native serial port, a dialog service and an event tracker given at construction, and
 * names itself "Configuration" when first initialized. Its working directory, port name and
 * callback are public members that callers set directly.
 */
#region

using Caliburn.Micro;

using Keystone.Ports;

using PeldaVex.Interfaces;
using PeldaVex.Modules;


#endregion

namespace PeldaVex.Common.ViewModels
{
    public class ConnectToMeterViewModel : Screen
    {
        private INativeSerial _nativeSerial;
        private Loader _loader;
        private readonly IDialogService _dialogService;
        private readonly ITrackEvents _eventService;

        public ConnectToMeterViewModel(INativeSerial nativeSerial, IDialogService dialogService, ITrackEvents eventTracker)
        {
            _nativeSerial = nativeSerial;
            _dialogService = dialogService;
            _eventService = eventTracker;
        }

        /// <summary>
        /// Caliburn calls OnInitializeAsync only the first time a screen is activated, so the title
        /// is set once.
        /// </summary>
        protected override System.Threading.Tasks.Task OnInitializeAsync(System.Threading.CancellationToken cancellationToken)
        {
            DisplayName = "Configuration";
            return base.OnInitializeAsync(cancellationToken);
        }

        public string WorkingDir { get; set; }
        public string Comport { get; set; }
        public System.Action<PropertyChangedBase> CallBack;
    }
}
