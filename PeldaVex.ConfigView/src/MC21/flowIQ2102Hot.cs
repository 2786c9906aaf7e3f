/*
 * Hot variant of the 2102, matched by type code 0x1208. Its names match the cold 2102, while its
 * icon is distinct. Its tab list is built lazily from the shared flowIQ list.
 */
using PeldaVex.Common;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC21
{
    public class flowIQ2102Hot : ConfigViewMeter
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
                // The as-cast gives null for other communication types. The getter reads the
                // inherited _loggerInteraction.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }

        public flowIQ2102Hot(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "flowIQ® 2102";
            MeterShortName = "flowIQ2102";
            SupportedMeterTypes = new List<ushort>() { 0x1208 };
            Icon = "PeldaVex.Icons.Meters.flowIQ2102-hot.png";
        }

        private List<IRegisterTab> _registers;
        /// <summary>
        /// Created on first access, then the same list is returned each time.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }
    }
}
