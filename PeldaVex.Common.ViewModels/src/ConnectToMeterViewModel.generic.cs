/*
 * Connects to a meter over a serial port chosen by ComportPicker, reads its identification reply
 * and finds the single registered device of type T that supports the reported meter type, then
 * resolves TViewModel for that device and navigates to it. Connect is the entry point, called by
 * the activity log on a worker thread with the log that the new screen should use. Each failed
 * stage, whether no port, no reply, an unknown meter or an exception, ends in a dialog. CanConnect
 * is set false on entry and true again once the no-port dialog closes or the probe's try block
 * exits.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;

using Keystone;
using Keystone.Ports;

using Metertool.Localization;

using PeldaVex.Interfaces;
using PeldaVex.Modules;


#endregion

namespace PeldaVex.Common.ViewModels
{
    public class ConnectToMeterViewModel<T, TViewModel> : Screen where T : IDevice where TViewModel : Screen
    {
        private readonly IDialogService _dialogService;
        private readonly ComportPicker _comportPicker;
        private readonly IContainer _container;
        private readonly IExtendedNavigationService _navigationService;
        private ITrackEvents _eventService;
        private bool _isActive;
        private bool _canConnect;

        public ConnectToMeterViewModel(ComportPicker comportPicker, IDialogService dialogService, IContainer container, IExtendedNavigationService navigationService, ITrackEvents eventService)
        {
            _dialogService = dialogService;
            _comportPicker = comportPicker;
            _container = container;
            _navigationService = navigationService;
            _eventService = eventService;
            DisplayName = "Connect To New Meter";
        }

        protected override Task OnInitializeAsync(System.Threading.CancellationToken cancellationToken)
        {
            return base.OnInitializeAsync(cancellationToken);
        }

        protected override Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            if (!_isActive)
            {
                _isActive = true;
            }
            return base.OnActivateAsync(cancellationToken);
        }

        public async Task Connect(ActivityLog activityLog)
        {
            CanConnect = false;
            // The picker returns the port name and its stream; a name equal to the localized
            // NoPortsAvailable text marks that no port could be used.
            var (comPort, stream) = await _comportPicker.SelectComports(ComportPicker.CurrentPort, ComportPicker.PreferedPort);

            if (comPort == Resources.NoPortsAvailable)
            {
                await _dialogService.ShowMessage(Resources.PortNotConfigured, Resources.PleaseGoToSettingsAndConfigureYourSerialport, Resources.OK);
                CanConnect = true;
            }
            else
            {
                // The module is built over the picked port and stream with two stop bits before
                // the meter is probed.
                var module = new KeystoneBaseModule(comPort, 1200, 1u, 4000, stream, StopBits.Two, null);
                module.SetBasicAddress(0x3F);
                ushort meterType = 0;
                byte firmWareMajor = 0;
                byte firmWareMinor = 0;
                try
                {
                    List<byte> lid = null;
                    string comm = null;
                    string ver = null;
                    // GetType fills lid with the identification bytes; a false result means the
                    // meter did not answer, so the user is asked to check the optical eye and the
                    // method returns, with the finally block re-enabling connect.
                    if (module.GetType(out lid, out comm, out ver))
                    {
                        if (lid.Count >= 2)
                        {
                            // The first two bytes form the meter type high byte first: a reply of
                            // 0x01, 0x2C, 0x03, 0x07 gives type 0x012C, which is 300, and firmware
                            // 3.7; a shorter reply leaves the missing parts at zero.
                            meterType = (ushort)((lid[0] << 8) | lid[1]);
                        }
                        if (lid.Count >= 4)
                        {
                            firmWareMajor = lid[2];
                            firmWareMinor = lid[3];
                        }

                    }
                    else
                    {
                        await _dialogService.ShowMessage(Resources.ConnectionFailed, Resources.PleaseVerifyThatYouOpticalEyeIsWorking, Resources.OK);
                        return;
                    }


                    // Exactly one matching device is required; both no match and several matches
                    // lead to the unsupported meter dialog.
                    var meters = _container.GetAll<T>().ToList()
                        .Where(m => m.SupportedMeterTypes.Contains(meterType)).ToList();
                    if (meters.Count() == 1)
                    {
                        // The shared device instance gets the probed meter type and firmware
                        // before it is handed, with the log, to the resolved view model.
                        meters.First().SetMeterType(meterType);
                        meters.First().SetFirmWare(firmWareMajor, firmWareMinor);
                        var viewModel = _container.Get<TViewModel, T, ActivityLog>(meters.First(), activityLog);
                        Microsoft.AppCenter.Analytics.Analytics.TrackEvent(
                            "ConnectedTo",
                            new Dictionary<string, string>()
                            {
                                { "MeterType", $"{meterType}" }
                            });
                            // Connect runs on a worker thread; pages are pushed on the main thread.
                            await Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(() => _navigationService.NavigateToViewModelAsync(viewModel));
                    }
                    else
                    {
                        await _dialogService.ShowMessage(Resources.MeterTypeUnknown, Resources.WeDoNotSupportTheConnectedMeterType, Resources.OK);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from probing, resolution or navigation gives the user a
                    // generic failure message and is also sent to the event tracker.
                    await _dialogService.ShowMessage(Resources.ConnectionFailed, Resources.CouldNotConnect, Resources.OK);
                    _eventService.TrackError(ex, null);
                }
                finally
                {
                    // Runs on every path inside the try, including the early return after a failed
                    // probe; the no-port branch sets CanConnect itself.
                    CanConnect = true;                        
                }
            }
        }

        /// <summary>
        /// Caliburn binds a CanX property as the guard of an action named X, here Connect, so the
        /// button stays disabled while a connection is in progress.
        /// </summary>
        public bool CanConnect
        {
            get => _canConnect;
            set => Set(ref _canConnect, value);
        }
    }
}
