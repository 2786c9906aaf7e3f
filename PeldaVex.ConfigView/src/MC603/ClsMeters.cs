/*
 * Defines meter descriptions for two register-based meter families and a gateway. Each one ties a
 * ConfigurationCommunication to a fixed name, short name, accepted type codes, icon and a set of
 * configuration tabs. ClsMeters.GetRegisterList builds a fresh ten-tab list that MC603 and MC603M
 * both use, while FlowIQGateway builds its own seven-tab list inline. Each class caches its tab
 * list in _registers on the first read of Registers. Each one forwards setup-mode entry and checks
 * to the ConfigurationCommunication stored by the constructor or the MeterCommunication setter.
 */
using System.Collections.Generic;
using Metertool.Localization;
using PeldaVex.Common;

namespace PeldaVex.ConfigView.MC603
{
    public class ClsMeters
    {
        /// <summary>
        /// Builds a new list on every call, so each meter instance that caches the result owns
        /// separate tab objects. Tabs keep insertion order: the five initializer tabs first, then
        /// PrimaryAddressTab, QpAvgTimeTab, RadioOnOffTab, ResetTab and TOffsetTab.
        /// </summary>
        public static List<IRegisterTab> GetRegisterList()
        {
            // Passed to all three primary address items below, so changing it changes their upper
            // bound together.
            int maxAddress = 250;

            var registers = new List<IRegisterTab> {
                new MeasuringUnitTab(Requirements.RequiresSetupMode),
                new FlowSensorPositionTab(Requirements.RequiresSetupMode),
                new DateAndTimeTab(Requirements.RequiresSetupModePossible, DateAndTimeTab.GetClockType.Reg348, DateAndTimeTab.SetClockType.Reg1002And1003),
                new CustomerAndMeterNumberTab(Requirements.RequiresSetupMode),
                new TargetDatesTab(Requirements.RequiresSetupMode, TargetDateMeterType.OnlyRegisters),
            };

            // The enum goes through int here and is cast back at the PrimaryAddressTab call, and
            // the round trip yields the same RequiresSetupMode value.
            int requirements = (int)Requirements.RequiresSetupMode;
            // Each item pairs a register address with a localized label, an empty string argument
            // and the range 0 to maxAddress; only the address and label differ between the three.
            var items = new List<IItems>
            { 
                new RegisterItem(0x00B6, Resources.OnboardMBusPrimaryAddress, "", 0, maxAddress, true),
                new RegisterItem(0x00B8, Resources.ModuleSlot1Address, "", 0, maxAddress, true),
                new RegisterItem(0x00DA, Resources.ModuleSlot2Address, "", 0, maxAddress, true),
            };

            // Appended after the initializer, so PrimaryAddressTab lands sixth in the list.
            registers.Add(new PrimaryAddressTab((Requirements)requirements, items));
            registers.Add(new QpAvgTimeTab(Requirements.RequiresSetupMode));
            registers.Add(new RadioOnOffTab(Requirements.RequiresSetupMode));
            registers.Add(new ResetTab(Requirements.RequiresSetupMode));
            registers.Add(new TOffsetTab(Requirements.RequiresSetupMode));

            return registers;
        }

    }

    public class MC603 : ConfigViewMeterSingleRegisterVersion
    {
        /// <summary>
        /// Typed reference kept beside the base MeterCommunication so the setup-mode calls can
        /// reach ConfigurationCommunication members.
        /// </summary>
        private ConfigurationCommunication _configurationCommunication = null;
        /// <summary>
        /// Null until Registers is first read, then holds the cached list.
        /// </summary>
        private List<IRegisterTab> _registers = null;

        /// <summary>
        /// Provides access to the communications to the logger commands and registers.
        /// </summary>
        public override MeterCommunication MeterCommunication {
            get {
                // Returns the base field _loggerInteraction rather than the typed copy held in
                // this class.
                return _loggerInteraction;
            }
            set {
                // The 'as' cast stores null when the value is not a ConfigurationCommunication,
                // while the base still receives the value unchanged.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }

        public MC603(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            // Stored directly because the constructor does not go through the MeterCommunication
            // setter.
            _configurationCommunication = loggerInteraction;
            
            // Meter name.
            MeterName = "MULTICAL® 603";
            // MC603M uses this same short name, so the short name alone does not tell the two
            // apart.
            MeterShortName = "MC603";
            // Type codes this description accepts; MC603M lists a separate set.
            SupportedMeterTypes = new List<ushort> { 0x1b01, 0x1b02, 0x1b03, 0x1b04, 0x1b05 };
            Icon = "PeldaVex.Icons.Meters.MC603.png";
        }

        /// <summary>
        /// Provides access to the Register list.
        /// </summary>
        public override List<IRegisterTab> Registers {
            get { 
                // The ?? builds the list only while _registers is null; later reads return the
                // same list object, so changes made to it persist for this instance.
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
            // Receives the read count from EnterSetupMode; it is not used afterwards.
            ushort numberOfRegisterReads;
            // The result, error message and stack trace come straight from EnterSetupMode; all
            // three classes in this file pass the same 0x0F argument.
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
            // Pure pass-through; the out strings hold whatever the communication object sets.
            return _configurationCommunication.IsSetupLoopPossible(out errorMessage, out stackTraceIfError);
        }
    }

    /// <summary>
    /// Behaves like MC603 with its own display name, type codes and icon; its tab list also comes
    /// from ClsMeters.GetRegisterList.
    /// </summary>
    public class MC603M : ConfigViewMeterSingleRegisterVersion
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
                // As in MC603, a value of another type leaves this field null.
                _configurationCommunication = value as ConfigurationCommunication;
                base.MeterCommunication = value;
            }
        }

        public MC603M(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            
            // Meter name.
            MeterName = "MULTICAL® 603M";
            // Shares MC603's short name.
            MeterShortName = "MC603";
            SupportedMeterTypes = new List<ushort> { 0x1d01, 0x1d02, 0x1d03, 0x1d04, 0x1d05 };
            Icon = "PeldaVex.Icons.Meters.MC603M.png";
        }

        /// <summary>
        /// Provides access to the Register list.
        /// </summary>
        public override List<IRegisterTab> Registers {
            get { 
                // Gets its own fresh list from GetRegisterList, not MC603's cached one.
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
            // The read count is dropped and only success and the error texts reach the caller.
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
    /// Gateway variant with the same communication and setup-mode handling as MC603 but a shorter
    /// inline tab list.
    /// </summary>
    public class FlowIQGateway : ConfigViewMeterSingleRegisterVersion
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

        public FlowIQGateway(ConfigurationCommunication loggerInteraction) : base(loggerInteraction)
        {
            _configurationCommunication = loggerInteraction;
            
            // Meter name.
            MeterName = "flowIQ® Gateway";
            MeterShortName = "flowIQGateway";
            // Accepts a single type code.
            SupportedMeterTypes = new List<ushort> { 0x2A04 };
            Icon = "PeldaVex.Icons.Meters.flowIQGateway.png";
        }

        /// <summary>
        /// Provides access to the Register list.
        /// </summary>
        public override List<IRegisterTab> Registers {
            get { 
                // Declared inside the getter, so it is evaluated on every read even though the
                // list is built only on the first one.
                int maxAddress = 250;

                // Seven tabs. Compared with GetRegisterList it has no MeasuringUnitTab,
                // FlowSensorPositionTab or TOffsetTab, and the remaining tabs keep the same order,
                // requirements and primary address items.
                return _registers = _registers ?? new List<IRegisterTab>
                                    { 
                    new DateAndTimeTab(Requirements.RequiresSetupModePossible, DateAndTimeTab.GetClockType.Reg348, DateAndTimeTab.SetClockType.Reg1002And1003),
                    new CustomerAndMeterNumberTab(Requirements.RequiresSetupMode),
                    new TargetDatesTab(Requirements.RequiresSetupMode, TargetDateMeterType.OnlyRegisters),

                    new PrimaryAddressTab((Requirements)Requirements.RequiresSetupMode, 
                        new List<IItems>
                        {
                            new RegisterItem(0x00B6, Resources.OnboardMBusPrimaryAddress, "", 0, maxAddress, true),
                            new RegisterItem(0x00B8, Resources.ModuleSlot1Address, "", 0, maxAddress, true),
                            new RegisterItem(0x00DA, Resources.ModuleSlot2Address, "", 0, maxAddress, true),
                        }),
                    
                    new QpAvgTimeTab(Requirements.RequiresSetupMode),
                    new RadioOnOffTab(Requirements.RequiresSetupMode),
                    new ResetTab(Requirements.RequiresSetupMode)
                    
                };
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
            // Same setup-mode entry as MC603: the read count is dropped and the result forwarded.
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
