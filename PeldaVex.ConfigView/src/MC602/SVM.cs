/*
 * Describes one meter model that reuses the MC602 namespace's shared tab list, supplying only its
 * own names, eight type codes and icon. It has no setup-loop handling.
 */
using System.Collections.Generic;
using PeldaVex.Common;
using PeldaVex.Interfaces;

namespace PeldaVex.ConfigView.MC602
{
    public class SVM : ConfigViewMeter
    {
        private ConfigurationCommunication _configurationCommunication;
        private List<IRegisterTab> _registers;

        public SVM(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;

            MeterName = "SVM S6";
            MeterShortName = "SVM";
            SupportedMeterTypes = new List<ushort>
            {
                0x1321, 0x1322, 0x1323, 0x1324, 0x1325, 0x1326, 0x1327, 0x1328
            };
            Icon = "PeldaVex.Icons.Meters.SVM_S6.png";
        }

        public override MeterCommunication MeterCommunication
        {
            get => _loggerInteraction;
            set
            {
                // The as-cast leaves this field null when the assigned communication is of another
                // type.
                _configurationCommunication = value as ConfigurationCommunication;

                base.MeterCommunication = value;
            }
        }

        /// <summary>
        /// Calls GetRegisterList only once per instance, so every later read returns the same list
        /// and tab objects.
        /// </summary>
        public override List<IRegisterTab> Registers => _registers ?? (_registers = ClsMeters.GetRegisterList());
    }
}
