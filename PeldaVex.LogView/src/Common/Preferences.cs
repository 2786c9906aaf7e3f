/*
 * Stores user choices across sessions in Xamarin.Essentials preferences. Three separate register
 * selections are kept: table columns, graph Y1 and graph Y2. Each is one JSON string holding a
 * list of register id lists, indexed by the tab's settingsId. Every Save and Restore pair reads
 * the whole structure, pads it so the settingsId slot exists, changes only that slot and writes
 * everything back. A boolean licensing flag is stored beside them.
 */
using Caliburn.Micro;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace PeldaVex.LogView.Common
{
    public static class Preferences
    {
        #region RegisterSelection
        /// <summary>
        /// Merges the current selection into the stored slot for settingsId and leaves other slots
        /// alone. Ids stored in that slot but absent from availableRegisters are kept, so registers
        /// hidden now keep their saved state. settingsId must be non-negative, or indexing throws.
        /// </summary>
        public static void SaveSelectedSettings(BindableCollection<RegisterSelection> availableRegisters, int settingsId)
        {
            var selectedSettings = SelectedSettings;
            // Pads with empty lists up to and including settingsId. For example, 2 stored slots
            // and settingsId 4 add slots 2, 3 and 4, giving a count of 5.
            if (selectedSettings.Count < settingsId + 1)
            {
                for (int i = selectedSettings.Count; i <= settingsId; i++)
                {
                    selectedSettings.Add(new List<uint>());
                }
            }
            foreach (var item in availableRegisters)
            {
                // The Contains checks keep each id at most once per slot, so a single Remove is
                // enough to clear it.
                if (item.Selected)
                {
                    if (!selectedSettings[settingsId].Contains(item.Register.RegisterId)) selectedSettings[settingsId].Add(item.Register.RegisterId);
                }
                else
                {
                    if (selectedSettings[settingsId].Contains(item.Register.RegisterId)) selectedSettings[settingsId].Remove(item.Register.RegisterId);
                }
            }

            // Writing back replaces the whole JSON string, so every other tab's slot is written
            // out again unchanged.
            SelectedSettings = selectedSettings;
        }

        /// <summary>
        /// Sets each register's Selected flag from the stored slot; a register whose id was never
        /// saved comes out unselected.
        /// </summary>
        public static void RestoreSelectedSettings(BindableCollection<RegisterSelection> availableRegisters, int settingsId)
        {
            var selectedSettings = SelectedSettings;
            if (selectedSettings.Count < settingsId + 1)
            {
                for (int i = selectedSettings.Count; i <= settingsId; i++)
                {
                    selectedSettings.Add(new List<uint>());
                }
                // Storage is rewritten only when padding happened, so a tab seen for the first
                // time gets an empty slot kept for it.
                SelectedSettings = selectedSettings;
            }
            foreach (var item in availableRegisters)
            {
                item.Selected = selectedSettings[settingsId].Contains(item.Register.RegisterId);
            }
        }

        private static List<List<uint>> SelectedSettings
        {
            get
            {
                // This empty list is returned when reading or parsing throws, so a failed or
                // unreadable entry acts as no saved selections instead of an error.
                List<List<uint>> retValue = new List<List<uint>>();
                try
                {
                    retValue = Deserialize<List<List<uint>>>(Xamarin.Essentials.Preferences.Get(nameof(SelectedSettings), null));
                }
                catch
                {
                }
                return retValue;
            }
            set
            {
                var serializedSortedColumns = Serialize(value);
                // The key is the property name from nameof, so renaming the property changes the
                // key and leaves earlier saved data unread.
                Xamarin.Essentials.Preferences.Set(nameof(SelectedSettings), serializedSortedColumns);
            }
        }
        #endregion RegisterSelection

        #region RegisterGraphY1
        /// <summary>
        /// Same merge as SaveSelectedSettings, but for graph Y1 registers under their own key.
        /// </summary>
        public static void SaveSelectedY1Registers(BindableCollection<RegisterGraph> availableRegisters, int settingsId)
        {
            var selectedSettings = SelectedY1Registers;
            if (selectedSettings.Count < settingsId + 1)
            {
                for (int i = selectedSettings.Count; i <= settingsId; i++)
                {
                    selectedSettings.Add(new List<uint>());
                }
            }
            foreach (var item in availableRegisters)
            {
                if (item.Selected)
                {
                    if (!selectedSettings[settingsId].Contains(item.Register.RegisterId)) selectedSettings[settingsId].Add(item.Register.RegisterId);
                }
                else
                {
                    if (selectedSettings[settingsId].Contains(item.Register.RegisterId)) selectedSettings[settingsId].Remove(item.Register.RegisterId);
                }
            }

            SelectedY1Registers = selectedSettings;
        }

        public static void RestoreSelectedY1Registers(BindableCollection<RegisterGraph> availableRegisters, int settingsId)
        {
            var selectedSettings = SelectedY1Registers;
            if (selectedSettings.Count < settingsId + 1)
            {
                for (int i = selectedSettings.Count; i <= settingsId; i++)
                {
                    selectedSettings.Add(new List<uint>());
                }
                SelectedY1Registers = selectedSettings;
            }
            foreach (var item in availableRegisters)
            {
                item.Selected = selectedSettings[settingsId].Contains(item.Register.RegisterId);
            }
        }

        private static List<List<uint>> SelectedY1Registers
        {
            get
            {
                List<List<uint>> retValue = new List<List<uint>>();
                try
                {
                    retValue = Deserialize<List<List<uint>>>(Xamarin.Essentials.Preferences.Get(nameof(SelectedY1Registers), null));
                }
                catch
                {
                }
                return retValue;
            }
            set
            {
                var serializedSortedColumns = Serialize(value);
                Xamarin.Essentials.Preferences.Set(nameof(SelectedY1Registers), serializedSortedColumns);
            }
        }
        #endregion RegisterGraphY1

        #region RegisterGraphY2
        /// <summary>
        /// Same merge as SaveSelectedSettings, but for graph Y2 registers under their own key.
        /// </summary>
        public static void SaveSelectedY2Registers(BindableCollection<RegisterGraph> availableRegisters, int settingsId)
        {
            var selectedSettings = SelectedY2Registers;
            if (selectedSettings.Count < settingsId + 1)
            {
                for (int i = selectedSettings.Count; i <= settingsId; i++)
                {
                    selectedSettings.Add(new List<uint>());
                }
            }
            foreach (var item in availableRegisters)
            {
                if (item.Selected)
                {
                    if (!selectedSettings[settingsId].Contains(item.Register.RegisterId)) selectedSettings[settingsId].Add(item.Register.RegisterId);
                }
                else
                {
                    if (selectedSettings[settingsId].Contains(item.Register.RegisterId)) selectedSettings[settingsId].Remove(item.Register.RegisterId);
                }
            }

            SelectedY2Registers = selectedSettings;
        }

        public static void RestoreSelectedY2Registers(BindableCollection<RegisterGraph> availableRegisters, int settingsId)
        {
            var selectedSettings = SelectedY2Registers;
            if (selectedSettings.Count < settingsId + 1)
            {
                for (int i = selectedSettings.Count; i <= settingsId; i++)
                {
                    selectedSettings.Add(new List<uint>());
                }
                SelectedY2Registers = selectedSettings;
            }
            foreach (var item in availableRegisters)
            {
                item.Selected = selectedSettings[settingsId].Contains(item.Register.RegisterId);
            }
        }

        private static List<List<uint>> SelectedY2Registers
        {
            get
            {
                List<List<uint>> retValue = new List<List<uint>>();
                try
                {
                    retValue = Deserialize<List<List<uint>>>(Xamarin.Essentials.Preferences.Get(nameof(SelectedY2Registers), null));
                }
                catch
                {
                }
                return retValue;
            }
            set
            {
                var serializedSortedColumns = Serialize(value);
                Xamarin.Essentials.Preferences.Set(nameof(SelectedY2Registers), serializedSortedColumns);
            }
        }
        #endregion RegisterGraphY2

        private static T Deserialize<T>(string serializedObject)
        {
            return JsonConvert.DeserializeObject<T>(serializedObject);
        }

        private static string Serialize<T>(T objectToSerialize)
        {
            return JsonConvert.SerializeObject(objectToSerialize);
        }

        /// <summary>
        /// Reads as false when the value is missing or reading throws; a true value must be stored
        /// explicitly.
        /// </summary>
        public static bool GeneralLicensingConditionsAccepted
        {
            get
            {
                bool b = false;
                try
                {
                    b = Xamarin.Essentials.Preferences.Get(nameof(GeneralLicensingConditionsAccepted), false);
                }
                catch
                {
                }
                return b;
            }
            set
            {
                Xamarin.Essentials.Preferences.Set(nameof(GeneralLicensingConditionsAccepted), value);
            }
        }
    }
}
