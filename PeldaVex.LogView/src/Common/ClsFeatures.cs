/*
 * Keeps two shared, static feature bit masks, one for registers and one for loggers, and filters
 * lists against them. SetRegisterFeatures and SetLoggerFeatures add the chosen enum values into
 * the mask, and All makes it Int32.MaxValue. The RegisterFeatures and LoggerFeatures getters set a
 * default when the mask is still 0: Std for registers, and yearly, monthly and daily logs for
 * loggers. GetAllowedRegisters keeps only the register ids listed under the bits set in a code.
 * GetLoggerFeaturesEnum keeps the tabs whose LoggerName shares a bit with the code. A code of
 * Int32.MaxValue lets everything through.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeldaVex.LogView.Common
{
    public static class ClsFeatures
    {
        /// <summary>
        /// Each single feature has its own bit, so a set of features is the sum of their values;
        /// All sets bits 0 to 30.
        /// </summary>
        public enum EnumRegisterFeatures
        {
            Std = 0b0001, // 1
            Ad1 = 0b0010, // 2
            Ad2 = 0b0100, // 4
            Ad3 = 0b1000, // 8
            Ad4 = 0b1_0000, // 16
            Ad5 = 0b10_0000, // 32
            All = 0b111_1111_1111_1111_1111_1111_1111_1111 // 2147483647
        }

        /// <summary>
        /// 0 means no features are set yet; the RegisterFeatures getter then applies the Std
        /// default.
        /// </summary>
        private static int _registerFeatures;

        /// <summary>
        /// Only to be used for test if features are changed.
        /// </summary>
        /// <param name="listRegisterFeaturesEnum"></param>
        public static void SetRegisterFeatures(List<EnumRegisterFeatures> listRegisterFeaturesEnum)
        {
            // The values are added, not OR-ed, so each feature must appear once: { Std, Ad2 }
            // gives 1 + 4 = 5, but { Std, Std } gives 2, which reads as Ad1.
            _registerFeatures = 0;

            // All wins over any other entries in the list, and no adding is done.
            if (listRegisterFeaturesEnum.Contains(EnumRegisterFeatures.All))
            {
                _registerFeatures = Int32.MaxValue;
                return;
            }

            foreach (EnumRegisterFeatures item in listRegisterFeaturesEnum)
            {
                _registerFeatures += (int)item;
            }
        }

        public static int RegisterFeatures
        {
            get
            {
                // An empty list passed to SetRegisterFeatures leaves the mask at 0, so the next
                // read here replaces it with Std = 1.
                if (_registerFeatures == 0)
                {
                    // To be used for "live" and default

                    SetRegisterFeatures(new List<EnumRegisterFeatures> { EnumRegisterFeatures.Std });
                }

                return _registerFeatures;
            }
        }

        /// <summary>
        /// Joins the id lists of every feature bit set in code. For code 5 (Std and Ad2), the
        /// result is the two Std lists followed by the Ad2 list.
        /// </summary>
        private static List<uint> AllowedRegisters(int code)
        {
            List<uint> list = new List<uint>();

            if ((code & (int)EnumRegisterFeatures.Std) > 0)
            {
                // MC602, MC275, MC602, MC21, MC51, CMi
                list.AddRange(new List<uint> { 60, 63, 68, 100068, 97, 110, 146, 147, 149, 150 });

                ////////
                //MC602, CMi
                list.AddRange(new List<uint> { 300, 100300, 200300, 301, 100301, 200301, 303, 100303, 304, 100304, 379, 380, 450, 100450, 451, 100451 });
            }

            if ((code & (int)EnumRegisterFeatures.Ad1) > 0)
            {
                // MC602, MC275, MC602, MC21, MC51, CMi
                list.AddRange(new List<uint> {  61, 62, 64, 65, 69, 72, 73, 84, 85, 94, 95, 96, 178, 179, 180, 181, 224, 225, 
                                                239, 266, 267, 355, 362, 364, 365, 367, 371, 473, 474, 611, 612, 613, 614, 
                                                615, 616, 617, 622,623, 624 });
            }

            if ((code & (int)EnumRegisterFeatures.Ad2) > 0)
            {
                // CMi
                list.AddRange(new List<uint> { 99, 100099, 200099, 113, 175, 369, 1004, 101004, 201004 });
            }

            if ((code & (int)EnumRegisterFeatures.Ad3) > 0)
            {
                // CMi
                list.AddRange(new List<uint> { 123, 124, 100124, 125, 126, 100126, 127, 128, 129, 130, 138, 100138, 139, 100139, 200139, 300139, 400139,
                                                140, 100140, 141, 100141, 200141, 142, 100142, 143, 100143, 144, 100144, 145, 100145, 241, 100241, 242, 100242,
                                                383, 384, 385, 386, 387, 388, 389, 390, 590, 591, 592, 593, 594, 595, 596, 597, 598, 599, 600, 601, 602, 603,604,605});
            }

            if ((code & (int)EnumRegisterFeatures.Ad4) > 0)
            {
                // Fuelgascontrol, FGC
                list.AddRange(new List<uint> { 381, 382, 477, 478, 505, 506, 507, 508, 635, 636 });
            }

            if ((code & (int)EnumRegisterFeatures.Ad5) > 0)
            {
                // MC602, MC275, MC602, MC21, MC51, CMi
                list.AddRange(new List<uint> { 74, 75, 80, 86, 100086, 200086, 87, 100087, 200087, 88, 100088, 200088, 89, 91, 100091, 92, 100092, 122, 372, 398, 399, 400, 637 });
            }

            return list;
        }


        /// <summary>
        /// Keeps the order of initialRegisters and drops ids that are not allowed. With initial {
        /// 60, 99, 381 } and code 1, only 60 remains; code 4 keeps 99, and code 16 keeps 381.
        /// </summary>
        public static List<uint> GetAllowedRegisters(List<uint> initialRegisters, int code)
        {
            List<uint> list = new List<uint>();

            List<uint> allowedRegisters = ClsFeatures.AllowedRegisters(code);

            foreach (var item in initialRegisters)
            {
                // code is an int, so this test holds only for exactly int.MaxValue; then even ids
                // in none of the lists are kept.
                if (code >= int.MaxValue || allowedRegisters.Contains(item))
                {
                    list.Add(item);
                }
            }

            return list;
        }



        ////////
        // Logger features
        private static int _loggerFeatures;

        /// <summary>
        /// Only to be used for test if features are changed.
        /// </summary>
        /// <param name="listRegisterFeaturesEnum"></param>
        public static void SetLoggerFeatures(List<EnumLoggerName> listRegisterFeaturesEnum)
        {
            // Works like SetRegisterFeatures: values are summed, and All gives Int32.MaxValue.
            _loggerFeatures = 0;

            if (listRegisterFeaturesEnum.Contains(EnumLoggerName.All))
            {
                _loggerFeatures = Int32.MaxValue;
                return;
            }

            foreach (EnumLoggerName item in listRegisterFeaturesEnum)
            {
                _loggerFeatures += (int)item;
            }
        }

        public static int LoggerFeatures
        {
            get
            {
                // An empty list also leaves 0 here, so the next read brings back the three-log
                // default.
                if (_loggerFeatures == 0)
                {
                    // To be used for "live" and default
                    SetLoggerFeatures(new List<EnumLoggerName> { EnumLoggerName.YearlyLog, EnumLoggerName.MonthlyLog, EnumLoggerName.DailyLog });
                }

                return _loggerFeatures;
            }
        }

        /// <summary>
        /// A tab is kept when its LoggerName value has at least one bit in common with code; a
        /// LoggerName of 0 is kept only when code is int.MaxValue.
        /// </summary>
        public static List<ITaskTab> GetLoggerFeaturesEnum(List<ITaskTab> initialRegisters, int code)
        {
            List<ITaskTab> list = new List<ITaskTab>();

            foreach (var item in initialRegisters)
            {
                if (code >= int.MaxValue || (code & (int)item.LoggerName) > 0)
                {
                    list.Add(item);
                }
            }

            return list;
        }
    }
}
