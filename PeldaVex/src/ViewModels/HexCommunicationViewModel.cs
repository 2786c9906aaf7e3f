/*
 * Sends a raw hexadecimal command to a meter over a serial port and keeps a visible log of each
 * request with its outcome. Address, speed and addressing-mode settings are bound properties that
 * SendCommand reads at send time. It builds a new meter object on the currently picked port, sends
 * once, and appends the result to Communications, or an error entry if anything throws.
 * ClearCommands empties that log.
 */
using Caliburn.Micro;
using Keystone;
using Keystone.Meters;
using Keystone.Ports;
using PeldaVex.Common;
using System;

namespace PeldaVex.ViewModels
{
    public class HexCommunicationViewModel : Screen
    {
        private ComportPicker _comportPicker;
        private string _hexCommand;
        private byte _kmpAddress;
        private ushort _extendedSourceAddress;
        private ushort _extendedDestinationAddress;
        private bool _useExtended;
        private bool _useHighSpeed;

        public HexCommunicationViewModel(ComportPicker comportPicker)
        {
            _comportPicker = comportPicker;
            _kmpAddress = 0x3F;
            _hexCommand = "01";
            _extendedSourceAddress = 0;
            _extendedDestinationAddress = 512;
            this.Communications = new BindableCollection<Command>();
        }

        public string HexCommand
        {
            get { return _hexCommand; }
            set { Set(ref _hexCommand, value); }
        }

        public Boolean CanHexCommand
        {
            get { return string.IsNullOrEmpty(_hexCommand); }
        }

        public byte KmpAddress
        {
            get { return _kmpAddress; }
            set { Set(ref _kmpAddress, value); }
        }

        public ushort ExtendedSourceAddress
        {
            get { return _extendedSourceAddress; }
            set { Set(ref _extendedSourceAddress, value); }
        }

        public ushort ExtendedDestinationAddress
        {
            get { return _extendedDestinationAddress; }
            set { Set(ref _extendedDestinationAddress, value); }
        }

        public bool UseExtended
        {
            get { return _useExtended; }
            set { Set(ref _useExtended, value); }
        }

        public bool UseHighSpeed
        {
            get { return _useHighSpeed; }
            set { Set(ref _useHighSpeed, value); }
        }

        public BindableCollection<Command> Communications { get; set; }

        public async void SendCommand()
        {
            try
            {
                // The port is chosen from ComportPicker's static current and preferred port values
                // on every send, so a port changed elsewhere takes effect on the next command.
                var ser = _comportPicker.SelectComport(ComportPicker.CurrentPort, ComportPicker.PreferedPort);

                INativeSerial comPort = ser.Implementation;

                flowIQx2xx meter;

                // Only the baud rate differs between the two branches: 9600 with high speed on and
                // 1200 otherwise. All other constructor arguments are the same.
                if (UseHighSpeed)
                    meter = new flowIQx2xx(ser.Port, 9600, 1, 4000, comPort, Keystone.Ports.StopBits.Two, null);
                else
                    meter = new flowIQx2xx(ser.Port, 1200, 1, 4000, comPort, Keystone.Ports.StopBits.Two, null);

                // Extended addressing passes the destination first, then the source, and ignores
                // KmpAddress. Basic addressing uses only KmpAddress.
                if (UseExtended)
                    meter.SetExtendedAddress(ExtendedDestinationAddress, ExtendedSourceAddress, Keystone.Protocol.Dll.ExtendedRevision.Three);
                else
                    meter.SetBasicAddress(_kmpAddress);

                string result;
                string from;
                string to;

                // GetData returns whether the exchange worked, and the text it places in result
                // becomes the logged response; from and to are received but not kept.
                var communication = meter.GetData(HexCommand, out result, out from, out to);
                
                Communications.Add(new Command() { Succes = communication, Request = HexCommand, Responce = result });
                
            }
            catch (Exception ex)
            {
                // An exception becomes a failed entry whose response is the exception message, so
                // errors show in the same list instead of leaving the async void method.
                Communications.Add(new Command() { Succes = false, Request = HexCommand, Responce = ex.Message });
            }
        }

        public void ClearCommands()
        {
            Communications.Clear();
        }
    }

    /// <summary>
    /// One log line, holding the outcome flag, the hex text sent, and the text returned or the
    /// error message.
    /// </summary>
    public class Command
    {
        public Boolean Succes { get; set; }
        public string Request { get; set; }
        public string Responce { get; set; }
    }
}
