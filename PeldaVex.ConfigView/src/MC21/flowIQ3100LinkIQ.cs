/*
 * LinkIQ variant of the 3100, matched by type codes 0x2903 and 0x2904. It shares its short name
 * and its icon with the plain 3100, so the display name and the type codes are what distinguish
 * it. Its tabs are built lazily.
 */
using System.Collections.Generic;
using PeldaVex.Common;
using Microsoft.Extensions.Logging;

namespace PeldaVex.ConfigView.MC21
{
    public class flowIQ3100LinkIQ : ConfigViewMeter
    {
        private ConfigurationCommunication _configurationCommunication;

        public override MeterCommunication MeterCommunication
        {
            get
            {
                return _loggerInteraction;
            }
            set
            {
                // The as-cast yields null for other communication types. The getter reads the
                // inherited _loggerInteraction.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }

        public flowIQ3100LinkIQ(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "flowIQ® 3100 LinkIQ";
            MeterShortName = "flowIQ3100";
            SupportedMeterTypes = new List<ushort>() { 0x2903, 0x2904 };
            Icon = "PeldaVex.Icons.Meters.flowIQ3100.png";
        }

        private List<IRegisterTab> _registers;
        /// <summary>
        /// Created on first read from the shared flowIQ list and cached.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }
    }
}
