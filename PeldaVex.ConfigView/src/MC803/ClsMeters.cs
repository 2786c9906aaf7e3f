/*
 * Defines two meter descriptions that share one tab list built by this namespace's ClsMeters, a
 * separate class from the ClsMeters in the MC603 namespace. The list matches that one in tab types
 * and order, with two differences. Target dates here need both setup mode and a reset. The primary
 * address tab holds four module slot items instead of the onboard item plus two slots. MC803 and
 * MC803M each cache their own copy on the first read of Registers and forward setup-mode calls to
 * the stored ConfigurationCommunication.
 */
using System.Collections.Generic;
using Metertool.Localization;
using PeldaVex.Common;

namespace PeldaVex.ConfigView.MC803
{
    public class ClsMeters
    {
        /// <summary>
        /// Returns a new ten-tab list on each call.
        /// </summary>
        public static List<IRegisterTab> GetRegisterList()
        {
            // Upper bound shared by all four slot items.
            int maxAddress = 250;

            var registers = new List<IRegisterTab> {
                new MeasuringUnitTab(Requirements.RequiresSetupMode),
                new FlowSensorPositionTab(Requirements.RequiresSetupMode),
                new DateAndTimeTab(Requirements.RequiresSetupModePossible, DateAndTimeTab.GetClockType.Reg348, DateAndTimeTab.SetClockType.Reg1002And1003),
                new CustomerAndMeterNumberTab(Requirements.RequiresSetupMode),
                new TargetDatesTab(Requirements.RequiresSetupModeAndReset, TargetDateMeterType.OnlyRegisters)
            };

            // Cast to int and back at the PrimaryAddressTab call without changing the value.
            int requirements = (int)Requirements.RequiresSetupMode;
            // Slots 1 and 2 use the same register addresses as the MC603 list, slots 3 and 4 add
            // 0x0273 and 0x0275, and no onboard address item is included.
            var items = new List<IItems>
            { 
                new RegisterItem(0x00B8, Resources.ModuleSlot1Address, "", 0, maxAddress, true),
                new RegisterItem(0x00DA, Resources.ModuleSlot2Address, "", 0, maxAddress, true),
                new RegisterItem(0x0273, Resources.ModuleSlot3Address, "", 0, maxAddress, true),
                new RegisterItem(0x0275, Resources.ModuleSlot4Address, "", 0, maxAddress, true),
            };

            // Appended sixth, after the five initializer tabs.
            registers.Add(new PrimaryAddressTab((Requirements)requirements, items));
            registers.Add(new QpAvgTimeTab(Requirements.RequiresSetupMode));
            registers.Add(new RadioOnOffTab(Requirements.RequiresSetupMode));
            registers.Add(new ResetTab(Requirements.RequiresSetupMode));
            registers.Add(new TOffsetTab(Requirements.RequiresSetupMode));

            return registers;
        }

    }

    /// <summary>
    /// Caches the shared list on first read and passes setup-mode requests through unchanged.
    /// </summary>
    public class MC803 : ConfigViewMeterSingleRegisterVersion
    {
        private ConfigurationCommunication _configurationCommunication = null;
        private List<IRegisterTab> _registers = null;

        /// <summary>
        /// Provides access to the communications to the logger commands and registers.
        /// </summary>
        public override MeterCommunication MeterCommunication {
            get {
                return _loggerInteraction;
            }
            set {
                // The 'as' cast yields null for other communication types, while the base still
                // gets the value.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }

        public MC803(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            
            // Meter name.
            MeterName = "MULTICAL® 803";
            // MC803M reuses this short name.
            MeterShortName = "MC803";
            SupportedMeterTypes = new List<ushort> { 0x1C01, 0x1C02, 0x1C03, 0x1C04, 0x1C05 };
            Icon = "PeldaVex.Icons.Meters.MC803.png";
        }

        /// <summary>
        /// Provides access to the Register list.
        /// </summary>
        public override List<IRegisterTab> Registers {
            get { 
                // Built once per instance; later reads return the same list.
                return _registers = _registers ?? ClsMeters.GetRegisterList();
            }
        }

        /// <summary>
        /// Enter setup mode loop.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="stackTraceIfError"></param>
        /// <returns></returns>
        public override bool EnterSetupLoop(out string errorMessage, out string stackTraceIfError)
        {
            ushort numberOfRegisterReads;
            // The read count is discarded; only success and the error texts reach the caller.
            return _configurationCommunication.EnterSetupMode(0x0F, out numberOfRegisterReads, out errorMessage, out stackTraceIfError);
        }

        /// <summary>
        /// Check if setup loop is possible.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="stackTraceIfError"></param>
        /// <returns></returns>
        public override bool IsSetupLoopPossible(out string errorMessage, out string stackTraceIfError)
        {
            return _configurationCommunication.IsSetupLoopPossible(out errorMessage, out stackTraceIfError);
        }
    }

    /// <summary>
    /// Same as MC803 apart from name, type codes and icon.
    /// </summary>
    public class MC803M : ConfigViewMeterSingleRegisterVersion
    {
        private ConfigurationCommunication _configurationCommunication = null;
        private List<IRegisterTab> _registers = null;

        /// <summary>
        /// Provides access to the communications to the logger commands and registers.
        /// </summary>
        public override MeterCommunication MeterCommunication {
            get {
                return _loggerInteraction;
            }
            set {
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }

        public MC803M(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            
            // Meter name.
            MeterName = "MULTICAL® 803M";
            // Same short name as MC803.
            MeterShortName = "MC803";
            SupportedMeterTypes = new List<ushort> { 0x1E01, 0x1E02, 0x1E03, 0x1E04, 0x1E05 };
            Icon = "PeldaVex.Icons.Meters.MC803M.png";
        }

        /// <summary>
        /// Provides access to the Register list.
        /// </summary>
        public override List<IRegisterTab> Registers {
            get { 
                // A list separate from MC803's, since GetRegisterList creates new tabs on each
                // call.
                return _registers = _registers ?? ClsMeters.GetRegisterList();
            }
        }

        /// <summary>
        /// Enter setup mode loop.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="stackTraceIfError"></param>
        /// <returns></returns>
        public override bool EnterSetupLoop(out string errorMessage, out string stackTraceIfError)
        {
            ushort numberOfRegisterReads;
            // Forwards the EnterSetupMode result and error texts unchanged.
            return _configurationCommunication.EnterSetupMode(0x0F, out numberOfRegisterReads, out errorMessage, out stackTraceIfError);
        }

        /// <summary>
        /// Check if setup loop is possible.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="stackTraceIfError"></param>
        /// <returns></returns>
        public override bool IsSetupLoopPossible(out string errorMessage, out string stackTraceIfError)
        {
            return _configurationCommunication.IsSetupLoopPossible(out errorMessage, out stackTraceIfError);
        } 
    }
}
