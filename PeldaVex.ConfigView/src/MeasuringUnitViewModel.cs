/*
 * Shows each register item of a tab as a drop-down: one ItemsAndSelectedValue per item, listing
 * its allowed descriptions. Values and descriptions are mapped through AllowedItems, and items,
 * children and values are matched by position. GetValue fills both the choice and the read value,
 * SetValue maps choices back to values, and save and load go through the item ids. Any property
 * change on a child rescans all children to set RegisterState.
 */
using Caliburn.Micro;
using Metertool.Localization;
using PeldaVex.ConfigView;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PeldaVex.ConfigView
{
    public class MeasuringUnitViewModel : RegisterViewModel
    {
        public BindableCollection<ItemsAndSelectedValue> RegisterItems { get; set; }
            = new BindableCollection<ItemsAndSelectedValue>();

        public MeasuringUnitViewModel(IRegisterTab registerTab) : base(registerTab)
        {
            foreach (var items in registerTab.RegisterItems)
            {
                var unitRegisterItem = new ItemsAndSelectedValue(items)
                {
                    RegisterItems = new BindableCollection<string>(items.AllowedItems.Select(x => x.Description)),
                    Name = items.Headline,
                    IsEnabled = items.IsEnabled
                };
                // Runs on every property change, including FirstValue and IsEnabled. The first
                // child with HasChanged sets ValueChanged and stops the scan; if no child has
                // changed, the state ends as ReadOk.
                unitRegisterItem.PropertyChanged += (s, e) =>
                {
                    if (s is ItemsAndSelectedValue changer)
                    {
                        foreach (var item in RegisterItems)
                        {
                            if (item.HasChanged)
                            {
                                RegisterState = RegisterState.ValueChanged;
                                return;
                            }
                            else
                            {
                                RegisterState = RegisterState.ReadOk;
                                continue;
                            }
                        }
                    }
                };
                RegisterItems.Add(unitRegisterItem);
            }
        }

        public override bool GetValue(out string errorMessage, out string stackTraceIfError)
        {
            var requestReturnvalue = _register.GetValue(out object registerValue, out errorMessage, out stackTraceIfError);
            if (requestReturnvalue)
            {
                if (registerValue is List<decimal> registerValues)
                {
                    // The i-th value read belongs to the i-th register item and the i-th child, so
                    // these counts must line up.
                    for (int i = 0; i < registerValues.Count; i++)
                    {
                        // A device value not found in AllowedItems makes Find return null, and
                        // the selection is then left empty.
                        var description = _register.RegisterItems[i].AllowedItems
                                .Find(x => x.Value == registerValues[i])
                                ?.Description;
                        // SelectedItem is set before FirstValue, so the child briefly differs and
                        // the state may turn ValueChanged. Setting FirstValue then rescans and
                        // settles on ReadOk when all children match.
                        RegisterItems[i].SelectedItem = description;
                        RegisterItems[i].FirstValue = description;
                    }
                }
            }
            return requestReturnvalue;
        }

        public override bool SetValue(out string errorMessage, out string stackTraceIfError)
        {
            var value = new List<decimal>();
            for (int i = 0; i < RegisterItems.Count; i++)
            {
                // First throws when a selection matches no description, such as a null selection
                // after Clear or an unmatched read.
                var item = _register.RegisterItems[i].AllowedItems.First(x => x.Description == RegisterItems[i].SelectedItem);
                value.Add(item.Value);
            }
            return _register.SetValue(value, out errorMessage, out stackTraceIfError);
        }

        public override void SerializeValue(Dictionary<string, string> values)
        {
            // Zip pairs by position. Each entry is saved under the item's Id in invariant culture;
            // an item with no selection (a device value not in AllowedItems) is left out.
            var deviceData = RegisterItems
                .Select(x => x.SelectedItem)
                .Zip(_register.RegisterItems,
                (s, items) =>
                (items.Id, Allowed: items.AllowedItems.Find(x => s == x.Description)))
                .Where(x => x.Allowed != null)
                .Select(x => (x.Id, x.Allowed.Value))
                .ToList();

            foreach (var item in deviceData)
            {
                // values.Add throws if the id is already a key.
                values.Add(item.Id.ToString(), item.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        public override void DeserializeValue(Dictionary<string, string> values)
        {
            foreach (var register in _register.RegisterItems)
            {
                if (values.TryGetValue(register.Id.ToString(), out var val)
                   && decimal.TryParse(val, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal decimalValue))
                {
                    // Children are found by the item's Id as a string, and First throws when the
                    // id or the saved value has no match. Only SelectedItem changes, so a loaded
                    // value that differs from the read one shows as ValueChanged.
                    RegisterItems
                        .First(x => x.Id == register.Id.ToString())
                        .SelectedItem = register.AllowedItems.First(x => x.Value == decimalValue).Description;
                }
            }
        }

        public override void Clear()
        {
            foreach (var items in RegisterItems)
            {
                items.SelectedItem = null;
                items.FirstValue = null;
            }
            FirstValue = null;
            // Set last because clearing each child fires the change handler, which would otherwise
            // leave ReadOk.
            RegisterState = RegisterState.NotInitialized;
        }

        public override bool IsEnabled
        {
            get => base.IsEnabled;
            set
            {
                // Each child's IsEnabled follows the view model's own.
                foreach (var items in RegisterItems)
                {
                    items.IsEnabled = value;
                }
                base.IsEnabled = value;
            }
        }
    }
}
