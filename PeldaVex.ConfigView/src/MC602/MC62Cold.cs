/*
 * Describes one meter model that uses the MC602 namespace's shared tab list. Only its names, its
 * single type code and its icon are specific to it.
 */
using System.Collections.Generic;
using PeldaVex.Common;
using PeldaVex.Interfaces;

namespace PeldaVex.ConfigView.MC602
{
    public class MC62Cold : ConfigViewMeter
    {
        private ConfigurationCommunication _configurationCommunication;
        private List<IRegisterTab> _registers;

        public MC62Cold(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            // MeterName and MeterShortName are identical to MC62Hot's, so only the type code
            // 0x1317 and the icon tell the two views apart.
            MeterName = "MULTICAL® 62";
            MeterShortName = "MC62";
            SupportedMeterTypes = new List<ushort>
            {
                0x1317
            };
            Icon = "PeldaVex.Icons.Meters.MC62-cold.png";
        }

        public override MeterCommunication MeterCommunication
        {
            get => _loggerInteraction;
            set
            {
                _configurationCommunication = value as ConfigurationCommunication;

                base.MeterCommunication = value;
            }
        }

        /// <summary>
        /// The tab list is built on the first read and cached for this instance.
        /// </summary>
        public override List<IRegisterTab> Registers => _registers ?? (_registers = ClsMeters.GetRegisterList());
    }
}
