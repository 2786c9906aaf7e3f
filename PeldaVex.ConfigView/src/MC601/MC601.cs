/*
 * Describes one meter model whose tab list comes from ClsMeters.GetRegisterList in this namespace,
 * the same list MC601Plus uses. It adds no setup-loop handling of its own.
 */
using System.Collections.Generic;
using PeldaVex.Common;
using PeldaVex.Interfaces;

namespace PeldaVex.ConfigView.MC601
{
    public class MC601 : ConfigViewMeter
    {
        private ConfigurationCommunication _configurationCommunication;
        private List<IRegisterTab> _registers;

        public MC601(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "MULTICAL® 601";
            MeterShortName = "MC601";
            SupportedMeterTypes = new List<ushort>
            {
                0x0001, 0x0004, 0x0005
            };
            Icon = "PeldaVex.Icons.Meters.MC601.png";
        }

        public override MeterCommunication MeterCommunication
        {
            get => _loggerInteraction;
            set
            {
                // The as-cast stores null if the new communication is not a
                // ConfigurationCommunication.
                _configurationCommunication = value as ConfigurationCommunication;

                base.MeterCommunication = value;
            }
        }

        /// <summary>
        /// GetRegisterList runs only on the first read, so this instance keeps one list while each
        /// other instance builds its own tab objects.
        /// </summary>
        public override List<IRegisterTab> Registers => _registers ?? (_registers = ClsMeters.GetRegisterList());
    }
}
