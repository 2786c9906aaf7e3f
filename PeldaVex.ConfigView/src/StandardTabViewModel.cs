/*
 * Shows a tab's items as a list of validated child view models and keeps the tab's own state in
 * step with theirs. Reading and writing go through the wrapped tab as one List<decimal>, matched
 * to the children by position. Each child keeps a FirstValue as its baseline for change tracking.
 * Serialization stores one string per item, keyed by its Id and written in invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Metertool.Localization;

namespace PeldaVex.ConfigView
{
    public class StandardTabViewModel : RegisterViewModel
    {

	    public BindableCollection<VerifyAbleRegisterViewModel<decimal>> RegisterItems { get; set; } = new BindableCollection<VerifyAbleRegisterViewModel<decimal>>();

		public StandardTabViewModel(IRegisterTab registerTab) : base(registerTab)
        {
	        var item = registerTab.RegisterItems.First();
	        IEnumerable<VerifyAbleRegisterViewModel<decimal>> items = null;
	        // Only the first item's Format decides, for all items, whether formatted child view
	        // models are built.
	        if (item.Format != "")
	        {
		        // Each child validates against its min/max pairs zipped by position; Zip stops at
		        // the shorter list, so mins {0, 10} and maxes {5} give the single range (0, 5).
		        items = registerTab.RegisterItems.Select(x => new FormattedVerifyableRegisterViewModel(x.Headline, x, x.Format, new IValidationRule<decimal>[] { new AnyRangeRule<decimal>(x.MinValues.Zip(x.MaxValues, (min, max) => new Tuple<decimal, decimal>(min, max)).ToList()) }));
	        }
	        else
	        {
		        items = registerTab.RegisterItems.Select(x => new VerifyAbleRegisterViewModel<decimal>(x.Headline, x, new IValidationRule<decimal>[] { new AnyRangeRule<decimal>(x.MinValues.Zip(x.MaxValues, (min, max) => new Tuple<decimal, decimal>(min, max)).ToList()) }));
	        }
            RegisterItems.AddRange(items);

            foreach(var item2 in RegisterItems)
            {
                item2.PropertyChanged += (s, e) =>
                {
                    // Any child state change rescans all children. A ValueChanged child marks the
                    // tab ValueChanged, and a ValidationError child marks it ValidationError and
                    // ends the scan. This handler never sets any other state; Clear resets it.
                    if (e.PropertyName != nameof(RegisterState)) return;
                    foreach (var item3 in RegisterItems) //If one item has ValueChanged, set register to ValueChanged
                    {
                        if (item3.RegisterState == RegisterState.ValueChanged) RegisterState = RegisterState.ValueChanged;
                        if (item3.RegisterState == RegisterState.ValidationError)
                        {
                            RegisterState = RegisterState.ValidationError;
                            return;
                        }
                    }
                };
            }
        }

		public override bool IsEnabled {
	        get => base.IsEnabled;
	        // Passes the new flag on to every child.
	        set { 
                base.IsEnabled = value;
		        foreach(var item in RegisterItems)
		        {
			        item.IsEnabled = base.IsEnabled;
                }
            }
        }

	    public override bool GetValue(out string errorMessage, out string stackTraceIfError)
	    {
		    errorMessage = stackTraceIfError = "";
		    var read = _register.GetValue(out var v, out errorMessage, out stackTraceIfError);

		    // Each child i takes registers[i] and keeps it as FirstValue, the baseline for later
		    // edits.
		    if (read)
		    {
			    var registers = (List<decimal>) v;
				for (var i = 0; i < RegisterItems.Count; i++)
				{
					RegisterItems[i].Value = registers[i];
					RegisterItems[i].RegisterState = RegisterState.ReadOk;
                    RegisterItems[i].FirstValue = registers[i];
                }
				
		    }

            return read;
	    }

	    public override bool SetValue( out string errorMessage, out string stackTraceIfError)
	    {
		    errorMessage = stackTraceIfError = "";
		    var values = RegisterItems.Select(x => x.Value).ToList();
		    // The tab's single result applies to every child, and FirstValue moves to the current
		    // value even when programming failed.
		    var success = _register.SetValue(values, out errorMessage, out stackTraceIfError);
            Value = values;
            foreach (var registers in RegisterItems)
		    {
                registers.RegisterState = success ? RegisterState.ProgrammingOk : RegisterState.ProgrammingFailed;
                registers.FirstValue = registers.Value;
            }

            return success;
	    }

        public override void SerializeValue(Dictionary<string, string> values)
        {
            var registerItems = RegisterItems.Select(x => x.Value).ToList();

            // Tab items and child values are paired by position; Dictionary.Add throws if a key is
            // already present.
            foreach (var (registerId, registerValue) in _register.RegisterItems.Zip(registerItems, (item, value) => (item.Id, value)))
            {
                values.Add(registerId.ToString(), registerValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        public override void DeserializeValue(Dictionary<string, string> values)
        {
            foreach (var register in _register.RegisterItems)
            {
                // Missing keys and text that does not parse are skipped; NumberStyles.Any also
                // accepts signs, separators and currency symbols.
                if (values.TryGetValue(register.Id.ToString(), out var strValue) &&
                    decimal.TryParse(strValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var value))
                {
                    // First throws if no child has an Id equal to the register's Id as text.
                    // Loaded values are marked NotInitialized, not ValueChanged.
                    var itemViewModel = RegisterItems.First(x => x.Id == register.Id.ToString());
                    itemViewModel.Value = value;
                    itemViewModel.RegisterState = RegisterState.NotInitialized;
                }
            }
        }

        public override void Clear()
        {
            for (var i = 0; i < RegisterItems.Count; i++)
            {
                RegisterItems[i].Value = 0;
                RegisterItems[i].RegisterState = RegisterState.NotInitialized;
                RegisterItems[i].FirstValue = 0;
                // Refresh raises change notification for all of the child's properties.
                RegisterItems[i].Refresh();
            }
            RegisterState = RegisterState.NotInitialized;
        }
    }
}
