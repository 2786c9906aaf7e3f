/*
 * Describes one flowIQ model to the configuration view. It sets the display name, the short name,
 * the type codes 0x1701 and 0x1702, an embedded icon resource, and a tab list that is built on
 * first use.
 */
using PeldaVex.Common;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC21
{
    public class flowIQ2100 : ConfigViewMeter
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
                // The as-cast leaves the field null when the value is not a
                // ConfigurationCommunication. The getter returns the inherited _loggerInteraction
                // either way.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }

        public flowIQ2100(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "flowIQ® 2100";
            MeterShortName = "flowIQ2100";
            SupportedMeterTypes = new List<ushort>() { 0x1701, 0x1702 };
            Icon = "PeldaVex.Icons.Meters.flowIQ2100.png";
        }

        private List<IRegisterTab> _registers;
        /// <summary>
        /// Built once per instance by the ClsMeters in this namespace and cached after that.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }
    }
}
