/*
 * Shows one register as radio choices, with one RadioModel and image per allowed item of the tab's
 * first register item. SelectedIndex ties the class together: GetValue and DeserializeValue move
 * it, SetValue sends the item at it, and its setter compares it with FirstValue to switch
 * RegisterState between ReadOk and ValueChanged. An index of -1 means nothing is selected, so
 * Description is empty and SerializeValue saves nothing.
 */
using Caliburn.Micro;
using Metertool.Localization;
using PeldaVex.ConfigView;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PeldaVex.ConfigView
{
    public class FlowSensorPositionViewModel : RegisterViewModel
    {
        public BindableCollection<string> RegisterImages { get; set; }
            = new BindableCollection<string>();
        public BindableCollection<RadioModel> RegisterItems { get; set; }
            = new BindableCollection<RadioModel>();

        private string _description;
        public bool TurnOff { get; set; }
        private int _selectedIndex;
        private bool listenForCollectionUpdates = true;

        public FlowSensorPositionViewModel(FlowSensorPositionTab registerTab) : base(registerTab)
        {
            // int.MaxValue is an index that no item can have, so at first no selection counts as
            // the stored one.
            FirstValue = int.MaxValue;
            foreach (var items in registerTab.RegisterItems?.FirstOrDefault()?.AllowedItems ?? new List<AllowedItem>())
            {
                // This runs on every pass because the first SelectedIndex = -1 moves the index
                // from 0 to -1 and sets ValueChanged. On later passes -1 is no change, so the
                // state stays NotInitialized. With no allowed items the loop never runs and the
                // index stays 0.
                RegisterState = RegisterState.NotInitialized;
                SelectedIndex = -1;
                RegisterItems.Add(new RadioModel(this) { Name = items.Description, Value = items.Value, Image = items.Image });
                RegisterImages.Add(items.Image);
            }
        }

        void RegisterItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A Selected change reported by a RadioModel becomes the index, unless
            // listenForCollectionUpdates is false or TurnOff is set.
            if (!listenForCollectionUpdates || TurnOff)
                return;
            if (e.PropertyName == "Selected")
            {
                var model = sender as RadioModel;
                SelectedIndex = RegisterItems.IndexOf(model);
            }
        }

        public string Description { get => _description; set => Set(ref _description, value); }
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                // FirstValue holds the index last read or written. Example: after reading index 1,
                // picking 0 gives ValueChanged, and picking 1 again gives ReadOk.
                if (FirstValue is int f && f == value)
                {
                    RegisterState = RegisterState.ReadOk;
                    Set(ref _selectedIndex, value);
                    // An index outside the list, such as -1, throws in the indexer, and the catch
                    // leaves Description empty.
                    try { Description = RegisterItems[value].Name; }
                    catch { Description = ""; }
                }
                else if (Set(ref _selectedIndex, value))
                {
                    // This is reached only when the index really changed. Setting the same index
                    // again leaves the state as it was.
                    RegisterState = RegisterState.ValueChanged;
                    try { Description = RegisterItems[value].Name; }
                    catch { Description = ""; }
                }
            }
        }

        public override bool GetValue(out string errorMessage, out string stackTraceIfError)
        {
            var returnValue = _register.GetValue(out object registerValue, out errorMessage, out stackTraceIfError);
            if (returnValue)
            {
                // Assumes the base tab returned a List<decimal> with at least one value; only the
                // first value is used.
                var newDecimal = ((List<decimal>)registerValue)[0];
                // A device value not among the allowed values leaves nothing selected.
                var item = RegisterItems.FirstOrDefault(x => x.Value == newDecimal);
                if (item == null)
                    return returnValue;
                item.Selected = true;
                Description = item.Name;
                SelectedIndex = RegisterItems.IndexOf(item);
                // FirstValue is set after SelectedIndex, so the setter above still compares
                // against the previous stored index. Later selections then compare against this
                // read one.
                FirstValue = RegisterItems.IndexOf(item);
            }
            return returnValue;
        }

        public override bool SetValue(out string errorMessage, out string stackTraceIfError)
        {
            // Needs a selection in range; -1 throws in the indexer.
            var item = RegisterItems[SelectedIndex];
            var value = new List<decimal>();
            value.Add(item.Value);

            var requestReturnvalue = _register.SetValue(value, out errorMessage, out stackTraceIfError);
            if (requestReturnvalue)
                FirstValue = SelectedIndex;

            return requestReturnvalue;
        }

        public override void SerializeValue(Dictionary<string, string> values)
        {
            // Nothing selected (a device value not among the allowed values): no entry is saved.
            if (SelectedIndex < 0)
                return;
            var item = RegisterItems[SelectedIndex];
            var registerItem = _register.RegisterItems.First();
            // The key is the register id or the EEPROM start address, depending on the type of the
            // first item. values.Add throws if the key is already present.
            switch (registerItem)
            {
                case RegisterItem i:
                    values.Add(i.RegisterId.ToString(), item.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;

                case EepromItem i:
                    values.Add(i.StartAddress.ToString(), item.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;
            }
        }

        public override void DeserializeValue(Dictionary<string, string> values)
        {
            var registerItem = _register.RegisterItems.First();
            string val;
            switch (registerItem)
            {
                case RegisterItem i:
                    if (values.TryGetValue(i.RegisterId.ToString(), out val)
                        && decimal.TryParse(val, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal decimalValue))
                    {
                        // First throws when the saved value is not among the allowed items. The
                        // value's position in AllowedItems becomes the index.
                        var found = i.AllowedItems.First(x => x.Value == decimalValue);
                        var index = i.AllowedItems.IndexOf(found);
                        var item = RegisterItems.First(x => x.Value == decimalValue);
                        item.Selected = true;
                        Description = item.Name;
                        // Reset before SelectedIndex so the loaded choice never matches the stored
                        // one, and shows as ValueChanged when it differs from the current index.
                        FirstValue = int.MaxValue;
                        SelectedIndex = index;
                    }
                    break;

                case EepromItem i:
                    if (values.TryGetValue(i.StartAddress.ToString(), out val))
                    {
                        if (decimal.TryParse(val, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal eepromDecimalValue))
                        {
                            var found = i.AllowedItems.First(x => x.Value == eepromDecimalValue);
                            var index = i.AllowedItems.IndexOf(found);
                            var item = RegisterItems.First(x => x.Value == eepromDecimalValue);
                            item.Selected = true;
                            Description = item.Name;
                            FirstValue = int.MaxValue;
                            SelectedIndex = index;
                        }
                    }
                    break;
            }
        }

        public override void Clear()
        {
            // The index is reset while FirstValue still holds the last stored index. The state is
            // then forced to NotInitialized, whatever the setter chose.
            SelectedIndex = -1;
            FirstValue = null;
            RegisterState = RegisterState.NotInitialized;
        }
    }
}
