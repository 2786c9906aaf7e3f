/*
 * Wired M-Bus hot 3100, matched by type code 0x2204. Its display name matches the cold wired
 * variant, so the type code and the hot icon are what set it apart. Its tabs are built lazily from
 * the shared list.
 */
using PeldaVex.Common;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC21
{
    public class flowIQ3100HotWiredMBus : ConfigViewMeter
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
                // Becomes null for any value that is not a ConfigurationCommunication. The getter
                // returns the inherited _loggerInteraction.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }

        public flowIQ3100HotWiredMBus(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "flowIQ® 3100 Wired M-Bus";
            MeterShortName = "flowIQ3100";
            SupportedMeterTypes = new List<ushort>() { 0x2204 };
            Icon = "PeldaVex.Icons.Meters.flowIQ3100-hot-WiredMBus.png";
        }

        private List<IRegisterTab> _registers;
        /// <summary>
        /// Built once per instance on first access and cached.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }
    }
}
