/*
 * Describes one meter model that shares MC601's tab list from ClsMeters.GetRegisterList in this
 * namespace, adding only its own names, type codes and icon.
 */
using System.Collections.Generic;
using PeldaVex.Common;
using PeldaVex.Interfaces;

namespace PeldaVex.ConfigView.MC601
{
    public class MC601Plus : ConfigViewMeter
    {
        private ConfigurationCommunication _configurationCommunication;
        private List<IRegisterTab> _registers;

        public MC601Plus(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "MULTICAL® 601+";
            // Its short name and icon match MC601's. Only MeterName and the type codes distinguish
            // the two.
            MeterShortName = "MC601";
            SupportedMeterTypes = new List<ushort>
            {
                0x0006, 0x0007, 0x0008, 0x0028, 0x0032, 0x003C, 0x0046, 0x0050, 0x005A
            };
            Icon = "PeldaVex.Icons.Meters.MC601.png";
        }

        public override MeterCommunication MeterCommunication
        {
            get => _loggerInteraction;
            set
            {
                // The as-cast yields null for any communication that is not a
                // ConfigurationCommunication.
                _configurationCommunication = value as ConfigurationCommunication;

                base.MeterCommunication = value;
            }
        }

        /// <summary>
        /// The list is built on the first read and cached, and each instance gets its own new tab
        /// objects.
        /// </summary>
        public override List<IRegisterTab> Registers => _registers ?? (_registers = ClsMeters.GetRegisterList());
    }
}
