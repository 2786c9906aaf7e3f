/*
 * Hot variant of the 2103, matched by type code 0x120a. Its names are the same as the cold 2103,
 * and its icon is the hot one. Its tabs come lazily from the shared flowIQ register list.
 */
using PeldaVex.Common;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC21
{
    public class flowIQ2103Hot : ConfigViewMeter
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
                // The as-cast stores null for any other communication type. The getter reads the
                // inherited _loggerInteraction.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }

        public flowIQ2103Hot(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "flowIQ® 2103";
            MeterShortName = "flowIQ2103";
            SupportedMeterTypes = new List<ushort>() { 0x120a };
            Icon = "PeldaVex.Icons.Meters.flowIQ2103-hot.png";
        }

        private List<IRegisterTab> _registers;
        /// <summary>
        /// Built on first access and reused afterwards.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }
    }
}
