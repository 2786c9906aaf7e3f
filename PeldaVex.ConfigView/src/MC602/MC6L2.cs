/*
 * Describes one meter model that reuses the MC602 namespace's shared tab list, supplying only its
 * own names, six type codes and icon.
 */
using System.Collections.Generic;
using PeldaVex.Common;
using PeldaVex.Interfaces;

namespace PeldaVex.ConfigView.MC602
{
    public class MC6L2 : ConfigViewMeter
    {
        private ConfigurationCommunication _configurationCommunication;
        private List<IRegisterTab> _registers;

        public MC6L2(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "MULTICAL® 6L2";
            MeterShortName = "MC6L2";
            SupportedMeterTypes = new List<ushort>
            {
                0x1331, 0x1332, 0x1333, 0x1334, 0x1335, 0x1336
            };
            Icon = "PeldaVex.Icons.Meters.MC6L2.png";
        }

        public override MeterCommunication MeterCommunication
        {
            get => _loggerInteraction;
            set
            {
                // The as-cast leaves this field null when the assigned communication is of another
                // type.
                _configurationCommunication = value as ConfigurationCommunication;

                base.MeterCommunication = value;
            }
        }

        /// <summary>
        /// Calls GetRegisterList only once per instance, so later reads return the same tab
        /// objects.
        /// </summary>
        public override List<IRegisterTab> Registers => _registers ?? (_registers = ClsMeters.GetRegisterList());
    }
}
