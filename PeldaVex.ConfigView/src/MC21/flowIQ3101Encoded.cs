/*
 * Encoded-output variant of the 3101, matched by type codes 0x2003 and 0x2004. It shares the short
 * name "flowIQ3101" with the plain model and has its own display name and icon. Its tabs are built
 * lazily from the shared list.
 */
using PeldaVex.Common;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PeldaVex.ConfigView.MC21
{
    public class flowIQ3101Encoded : ConfigViewMeter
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
                // Null whenever the value is not a ConfigurationCommunication. The getter returns
                // the inherited _loggerInteraction regardless.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }

        public flowIQ3101Encoded(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "flowIQ® 3101 Encoded output";
            MeterShortName = "flowIQ3101";
            SupportedMeterTypes = new List<ushort>() { 0x2003, 0x2004 };
            Icon = "PeldaVex.Icons.Meters.flowIQ3101Encoded.png";
        }

        private List<IRegisterTab> _registers;
        /// <summary>
        /// The first access builds the list from ClsMeters; later accesses reuse it.
        /// </summary>
        public override List<IRegisterTab> Registers { get => _registers ?? (_registers = ClsMeters.GetRegisterList()); }
    }
}
