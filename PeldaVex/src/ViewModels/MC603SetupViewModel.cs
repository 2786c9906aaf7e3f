/*
 * Screen that reads a fixed list of MC603 meter registers over a serial port into
 * RegisterViewModel rows and can write edited decimal values back. Each row is keyed by the
 * register enum name with "RID_" removed, and that same string maps rows back to register ids on
 * every read and write. ReadRegisterList takes the first reported port, stores it in
 * Application.Current.Properties["IOPort"] and reads every register; WriteToMeter and
 * ReadSingleRegister reopen the meter on that stored key, which the port screen's SavePort also
 * sets. Reads colour rows LightGoldenrodYellow or Red, writes colour them Green or Crimson.
 */
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using Keystone.Meters;
using Keystone.Ports;
using Keystone.Protocol.Dll;
using Keystone.Utilities.Registers;
using PeldaVex.CustomRenderer;
using PeldaVex.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PeldaVex.ViewModels
{
    public class MC603SetupViewModel : Screen
    {
        private INativeSerial m_nativeSerial;
        private ExtendedNavigationPageAdapter m_navigationService;
        /// <summary>
        /// Write password for UpdateRegister, computed once in the constructor as the CRC of four
        /// 0xFF bytes.
        /// </summary>
        private ushort m_password;

        public string DisplayIcon { get; set; }

        /// <summary>
        /// List order sets both the row order in Registers and the order registers are read; ids
        /// are cast from raw numbers, so their enum names become the row names.
        /// </summary>
        private List<MC603Registers> RegisterIds = new List<MC603Registers>() {
                (MC603Registers)1010,
                (MC603Registers)112,
                (MC603Registers)1003,
                (MC603Registers)1002,
                (MC603Registers)327,
                (MC603Registers)328,
                (MC603Registers)270,
                (MC603Registers)271,
                (MC603Registers)182,
                (MC603Registers)184,
                (MC603Registers)218,
                (MC603Registers)268,
                (MC603Registers)269,
                (MC603Registers)345,
                (MC603Registers)238,
                (MC603Registers)84,
                (MC603Registers)85,
                (MC603Registers)114,
                (MC603Registers)104,
                (MC603Registers)66,
                (MC603Registers)67,
                (MC603Registers)363,
                (MC603Registers)366
            };

        bool __canWriteToMeter;

        public BindableCollection<RegisterViewModel> Registers { get; }

        /// <summary>
        /// By Caliburn convention this guards the WriteToMeter action; it turns true after a full
        /// read and false after a write.
        /// </summary>
        public bool CanWriteToMeter
        {
            get => __canWriteToMeter;
            set
            {
                if (value == __canWriteToMeter)
                    return;
                __canWriteToMeter = value;
                NotifyOfPropertyChange(() => CanWriteToMeter);
            }
        }

        /// <summary>
        /// Rows start with a null Value, which equals the default, so they are not dirty.
        /// </summary>
        public MC603SetupViewModel(INativeSerial nativeSerial, ExtendedNavigationPageAdapter navigationService)
        {
            DisplayName = "MC603";

            m_nativeSerial = nativeSerial;
            m_navigationService = navigationService;

            Registers = new BindableCollection<RegisterViewModel>();
            foreach (MC603Registers id in RegisterIds)
            {
                // An id with no enum member prints as its number, which Replace leaves as it is.
                Registers.Add(new RegisterViewModel(id.ToString().Replace("RID_", ""), null));
            }

            CyclicRedundancyCheck crc = new CyclicRedundancyCheck();
            m_password = crc.CalculateChecksum(new List<byte>() { 255, 255, 255, 255 });
        }

        /// <summary>
        /// Enables refreshing once on first activation and returns an already completed task.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                CanRefresh = true;
            }
            catch
            {

            }
            return Task.FromResult(true);
        }

        public void NavigateToRegister(RegisterViewModel registerViewModel)
        {
            try
            {
                // The navigation task is not awaited, so this try only sees exceptions thrown
                // before the call returns.
                m_navigationService.NavigateToViewModelAsync<RegisterViewModel>(registerViewModel);
            }
            catch (Exception)
            {

            }
        }

        private bool _isRefreshing;
        private bool _canRefresh;
        /// <summary>
        /// async void: callers cannot await it, and every exception ends in the empty catch.
        /// </summary>
        protected async void ReadRegisterList()
        {
            // IsRefreshing is cleared after the try, so it goes back to false even when reading
            // fails.
            IsRefreshing = true;
            try
            {
                // With no ports GetPortNames()[0] throws, the catch swallows it and no register is
                // read.
                Application.Current.Properties["IOPort"] = m_nativeSerial.GetPortNames()[0];
                m_nativeSerial.PortName = m_nativeSerial.GetPortNames()[0];

                // The same constructor arguments are used in all three meter methods; keep them in
                // step.
                MC603 meter = new MC603((string)Application.Current.Properties["IOPort"], 1200, 1, 4000, m_nativeSerial, StopBits.Two, null);
                meter.StayOpen = true;

                // The blocking serial reads run on a pool thread rather than the UI thread.
                await Task.Run(() =>
                {
                    foreach (MC603Registers registerId in RegisterIds)
                    {
                        KmpRegister kmpRegister;
                        // Always finds a row, because the constructor built one per id with the
                        // same name transform.
                        RegisterViewModel registerModel = Registers.FirstOrDefault(rvm => rvm.Name == registerId.ToString().Replace("RID_", ""));
                        string devDescription, errorMessage;
                        if (meter.GetRegister(registerId, out kmpRegister, out devDescription, out errorMessage))
                        {
                            try
                            {
                                registerModel.AddRegister(kmpRegister);
                                registerModel.Status = "LightGoldenrodYellow";
                                // AddRegister sets Value, which marks the row dirty; clearing it
                                // records that the value came from the meter.
                                registerModel.IsDirty = false;
                            }
                            catch (Exception)
                            {
                                registerModel.Value = null;
                                registerModel.IsDirty = false;
                                registerModel.Status = "Red";
                            }
                        }
                        else
                        {
                            // Setting a previously filled Value to null marks the row dirty, and
                            // IsDirty is left that way here.
                            registerModel.Value = null;
                            registerModel.Status = "Red";
                        }
                    }
                    // Set even if some registers failed, as long as the loop finished.
                    CanWriteToMeter = true;
                    meter.Close();
                });
            }
            catch (Exception)
            {
            }
            IsRefreshing = false;
        }

        /// <summary>
        /// Disables refresh while writing; finally turns it back on whether the write succeeds or
        /// throws.
        /// </summary>
        public async void WriteToMeter()
        {
            try
            {
                CanRefresh = false;
                // If "IOPort" was never stored, this lookup throws and the catch ends the write
                // silently.
                MC603 meter = new MC603((string)Application.Current.Properties["IOPort"], 1200, 1, 4000, m_nativeSerial, StopBits.Two, null);
                meter.StayOpen = true;
                await Task.Run(() =>
                {
                    MC603Registers registerId;
                    // Every row is sent, not only the edited ones.
                    foreach (RegisterViewModel register in Registers)
                    {
                        registerId = RegisterIds.FirstOrDefault(x => x.ToString().Replace("RID_", "") == register.Name);
                        // Built from the id only to read its RegisterType.
                        KmpRegister currentRegister = new KmpRegister((ushort)registerId);
                        bool converted = false;
                        decimal dvalue = 0;
                        // Only Decimal registers are parsed; every other type leaves converted
                        // false and the row ends as Crimson.
                        switch (currentRegister.RegisterType)
                        {
                            case RegisterType.Decimal:
                                // Parses with the current culture; a null or "N/A" Value fails,
                                // while "12.5" gives 12.5 where '.' is the decimal separator.
                                converted = decimal.TryParse((string)register.Value, out dvalue);
                                break;
                            case RegisterType.String:
                                break;
                            case RegisterType.DateTime:
                                break;
                            case RegisterType.Unknown:
                                break;
                            default:
                                break;
                        }

                        string devDescription = null, errorMessage = null;
                        // The && short-circuits, so UpdateRegister is only called when parsing
                        // succeeded.
                        if (converted && meter.UpdateRegister(m_password, (ushort)registerId, dvalue, out devDescription, out errorMessage))
                        {
                            register.Status = "Green";
                        }
                        else
                        {
                            register.Status = "Crimson";
                        }
                    }
                    // A new full read is needed before writing again.
                    CanWriteToMeter = false;
                    meter.Close();
                });
            }
            catch (Exception)
            {
            }
            finally
            {
                CanRefresh = true;
            }
        }

        /// <summary>
        /// Re-reads one row only when its Value was changed and is now blank, for example after the
        /// user clears the field or a failed read nulls it.
        /// </summary>
        public async void ReadSingleRegister(RegisterViewModel rvm)
        {
            IsRefreshing = true;

            try
            {
                if (rvm.IsDirty && rvm.IsEmpty)
                {
                    // Unlike the full read, StayOpen is not set and Close is not called here.
                    MC603 meter = new MC603((string)Application.Current.Properties["IOPort"], 1200, 1, 4000, m_nativeSerial, StopBits.Two, null);
                    await Task.Run(() =>
                    {
                        KmpRegister kmpRegister;
                        // Maps the row name back to its id the same way WriteToMeter does.
                        MC603Registers registerId = RegisterIds.FirstOrDefault(x => x.ToString().Replace("RID_", "") == rvm.Name);
                        string devDescription, errorMessage;
                        if (meter.GetRegister(registerId, out kmpRegister, out devDescription, out errorMessage))
                        {
                            try
                            {
                                rvm.AddRegister(kmpRegister);
                                rvm.Status = "LightGoldenrodYellow";
                            }
                            catch
                            {
                                rvm.Value = null;
                                rvm.IsDirty = false;
                                rvm.Status = "Red";
                            }
                        }
                        else
                        {
                            rvm.Value = null;
                            rvm.IsDirty = false;
                            rvm.Status = "Red";
                        }
                    });
                }
            }
            catch
            {
            }
            IsRefreshing = false;
        }

        /// <summary>
        /// Skips the notification when the value does not change.
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (value == _isRefreshing)
                    return;
                _isRefreshing = value;
                NotifyOfPropertyChange(() => IsRefreshing);
            }
        }

        public bool CanRefresh
        {
            get => _canRefresh;
            // Caliburn's Set stores and notifies only when the value changes.
            set => Set(ref _canRefresh, value);
        }

        string __configNumber;
        public string ConfigNumber
        {
            get => __configNumber;
            set
            {
                if (value == __configNumber)
                    return;
                __configNumber = value;
                NotifyOfPropertyChange(() => ConfigNumber);
            }
        }
    }
}
