/*
 * Describes one meter model whose tabs come from ClsMeters.GetRegisterList in this namespace, a
 * builder shared with five other models here. It adds names, type codes and an icon, but no
 * setup-loop handling.
 */
using System.Collections.Generic;
using PeldaVex.Common;
using PeldaVex.Interfaces;

namespace PeldaVex.ConfigView.MC602
{
    public class MC602 : ConfigViewMeter
    {
        private ConfigurationCommunication _configurationCommunication;
        private List<IRegisterTab> _registers;

        public MC602(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "MULTICAL® 602";
            MeterShortName = "MC602";
            SupportedMeterTypes = new List<ushort>
            {
                0x1311, 0x1312, 0x1313, 0x1314, 0x1315, 0x1316
            };
            Icon = "PeldaVex.Icons.Meters.MC602.png";
        }

        public override MeterCommunication MeterCommunication
        {
            get => _loggerInteraction;
            set
            {
                // The as-cast gives null if the assigned communication is not a
                // ConfigurationCommunication.
                _configurationCommunication = value as ConfigurationCommunication;

                base.MeterCommunication = value;
            }
        }

        /// <summary>
        /// Built once per instance on the first read, then returned from the cache on every later
        /// read.
        /// </summary>
        public override List<IRegisterTab> Registers => _registers ?? (_registers = ClsMeters.GetRegisterList());
    }
}
