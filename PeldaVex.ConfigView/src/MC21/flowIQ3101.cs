/*
 * Describes the 3101 model, matched by type codes 0x1703 and 0x1704. It has its own display name,
 * short name and icon. Its tabs are built lazily from the shared flowIQ register list, like every
 * model in this namespace.
 */
using PeldaVex.Common;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC21
{
    public class flowIQ3101 : ConfigViewMeter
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
                // The as-cast stores null for a non-ConfigurationCommunication value. The getter
                // reads the inherited _loggerInteraction.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }

        public flowIQ3101(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "flowIQ® 3101";
            MeterShortName = "flowIQ3101";
            SupportedMeterTypes = new List<ushort>() { 0x1703, 0x1704 };
            Icon = "PeldaVex.Icons.Meters.flowIQ3101.png";
        }

        private List<IRegisterTab> _registers;
        /// <summary>
        /// Created once per instance on first read and cached.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }
    }
}
