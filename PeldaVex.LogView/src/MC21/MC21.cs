/*
 * Supplies the shared tab layout and base behaviour for the MULTICAL 21 and flowIQ meters.
 * ClsMeters.GetTabList builds a fresh list of five tabs: interval, daily, monthly, yearly and
 * info, in that order. Mc21Standard exposes them through Loggers. Each read first calls the
 * virtual UpdateMediaAndAmbientTemp to set three visibility flags, then removes temperature
 * register ids and possibly the yearly tab by position, and then applies the feature filter.
 * Subclasses such as flowIQ2100 only set their constructor data and override the flag update.
 */
using System.Collections.Generic;
using PeldaVex.Common;
using PeldaVex.Interfaces;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView.MC21
{
    public class ClsMeters
    {
        private static bool _useSerialNo = true;

        /// <summary>
        /// Builds new lists on each call, which matters because Mc21Standard.GetTabList removes ids
        /// and tabs from what it gets back.
        /// </summary>
        public static List<ITaskTab> GetTabList()
        {

            ISpecialRegisters specialRegister = new ClsSpecialRegisters();

            // Mc21Standard addresses these tabs by index: 0 interval, 1 daily, 2 monthly, 3
            // yearly, 4 info. Adding or reordering a tab here shifts which registers and which tab
            // get removed.
            return new List<ITaskTab>
            {
                new IntervalLogTab(1, _useSerialNo, specialRegister, new List<uint>
                {
                    68,
                    243,
                    74,
                    1004,
                    99,
                    299,
                    292
                }, 16, 63),

                new FixedLoggerTab(2, _useSerialNo, specialRegister, EnumLoggerName.DailyLog, 102, new List<uint>
                {
                    68,
                    100241,
                    100242,
                    1004,
                    99,
                    100305,
                    100303,
                    100304,
                    100298,
                    100296,
                    100297
                }, 460, true, 16, 63),

                new FixedLoggerTab(3, _useSerialNo, specialRegister, EnumLoggerName.MonthlyLog, 101, new List<uint>
                {
                    68,
                    243,
                    138,
                    100139,
                    140,
                    100141,
                    1004,
                    99,
                    100302,
                    100300,
                    100301,
                    100295,
                    100293,
                    100294
                }, 36, true, 16, 63),

                new FixedLoggerTab(4, _useSerialNo, specialRegister, EnumLoggerName.YearlyLog, 100, new List<uint>
                {
                    68,
                    243,
                    123,
                    100124,
                    125,
                    100126,
                    1004,
                    100447,
                    100448,
                    100450,
                    100451
                }, 15, true, 16, 63),

                new FixedLoggerTab(5, _useSerialNo, specialRegister, EnumLoggerName.InfoLog, 103, new List<uint>
                {
                    99
                }, 36, true, 16, 63),
            };
        }
    }


    /// <summary>
    /// Base for the MC21-family meters. Derived classes pick the names, supported meter types and
    /// icon, and decide tab visibility in UpdateMediaAndAmbientTemp.
    /// </summary>
    public abstract class Mc21Standard : Meter, ILogViewMeter
    {
        protected Mc21Standard(ClsMain loggerInteraction, string meterName, string meterNameShort, string dataDir)
            : base(loggerInteraction)
        {
            MeterName = meterName;
            MeterShortName = meterNameShort;
            DataDir = dataDir;
        }

        //Visibilities of tabs
        public bool ShowAmbientTemp { get; protected set; }
        public bool ShowMediaTemp { get; protected set; }
        public bool ShowYearLog { get; protected set; }

        /// <summary>
        /// The flags must already be set when this runs; Loggers ensures this by calling
        /// UpdateMediaAndAmbientTemp first.
        /// </summary>
        private List<ITaskTab> GetTabList()
        {
            List<ITaskTab> loggers = ClsMeters.GetTabList();

            // List.Remove drops the first matching id and does nothing if the id is absent, so a
            // missing register does not cause a failure.
            if (!ShowAmbientTemp)
            {//Remove Ambient temperature from tab1, 2, 3 and 4
                loggers[0].StandardRegisterIds.Remove(299);
                loggers[1].StandardRegisterIds.Remove(100305);
                loggers[1].StandardRegisterIds.Remove(100303);
                loggers[1].StandardRegisterIds.Remove(100304);
                loggers[2].StandardRegisterIds.Remove(100302);
                loggers[2].StandardRegisterIds.Remove(100300);
                loggers[2].StandardRegisterIds.Remove(100301);
                loggers[3].StandardRegisterIds.Remove(100447);
                loggers[3].StandardRegisterIds.Remove(100448);
            }
            // Each flag is handled on its own. With ShowAmbientTemp true and ShowMediaTemp false,
            // only the media ids are removed, for example 292 from the interval tab.
            if (!ShowMediaTemp)
            {//Remove media temperature from tab1, 2, 3 and 4
                loggers[0].StandardRegisterIds.Remove(292);
                loggers[1].StandardRegisterIds.Remove(100298);
                loggers[1].StandardRegisterIds.Remove(100296);
                loggers[1].StandardRegisterIds.Remove(100297);
                loggers[2].StandardRegisterIds.Remove(100295);
                loggers[2].StandardRegisterIds.Remove(100293);
                loggers[2].StandardRegisterIds.Remove(100294);
                loggers[3].StandardRegisterIds.Remove(100450);
                loggers[3].StandardRegisterIds.Remove(100451);

            }

            // Runs after the register removals, which refer to the yearly tab as index 3. Once it
            // is removed, the info tab moves to index 3.
            if (!ShowYearLog)
            {
                loggers.RemoveAt(3);
            }

            return ClsFeatures.GetLoggerFeaturesEnum(loggers, ClsFeatures.LoggerFeatures);
        }

        /// <summary>
        /// Overrule refresh of media and ambient temperature
        /// </summary>
        public virtual void UpdateMediaAndAmbientTemp()
        {
            // Base default: hides both temperatures and the yearly tab.
            ShowMediaTemp = false;
            ShowAmbientTemp = false;
            ShowYearLog = false;
        }

        /// <summary>
        /// Every read re-evaluates the flags, which for some models means reading from the meter,
        /// and returns a new list.
        /// </summary>
        public List<ITaskTab> Loggers
        {
            get
            {
                UpdateMediaAndAmbientTemp();//Access this property every time we refresh the UI (do not forget it on custom loggers)
                return GetTabList();
            }
        }

        public string DataDir { get; protected set; }

        public uint ProtectedLoggerAddress { get; protected set; }
    }

    /// <summary>
    /// Chooses temperature visibility from the firmware version and never shows the yearly tab.
    /// </summary>
    public class flowIQ2100 : Mc21Standard
    {
        public flowIQ2100(ClsMain loggerInteraction)
            : base(loggerInteraction, "flowIQ® 2100", "flowIQ2100", "flowIQ2100")
        {
            //NOTE You will have to add new meter types whenever you come up with new official and unofficial (SW) types
            SupportedMeterTypes = new List<ushort> { 5889, 5890 };
            Icon = "PeldaVex.Icons.Meters.flowIQ2100.png";
        }

        public override void UpdateMediaAndAmbientTemp()
        {
            // With Version01 = 1 both flags are false, so the interval tab loses 292 and 299. From
            // 2 upward both temperatures stay.
            if (Version01 >= 2)
            {
                ShowMediaTemp = true;
                ShowAmbientTemp = true;
            }
            else
            {
                ShowMediaTemp = false;
                ShowAmbientTemp = false;
            }

            ShowYearLog = false;
        }
    }
}
