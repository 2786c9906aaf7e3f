/*
 * Builds Xamarin.Forms views in code for use as row templates. Two register toggles pair a Switch
 * bound to "Selected" with a Label bound to "Id", and a plain label asks for a readout to be
 * started. A Syncfusion grid text column takes its mapping and header from bindings. Each method
 * returns a new view typed as object. Toggling a switch sends the Caliburn.Micro action
 * ToggleGraphRegister the row's data context, the new switch state and a quoted flag.
 */
using System;
using Xamarin.Forms;

namespace PeldaVex.LogView.Mobile.StandardLogger
{
    public partial class Tabbed : global::Xamarin.Forms.TabbedPage
    {
        /// <summary>
        /// A new layout is built on each call, so every row gets its own switch and label.
        /// </summary>
        internal object CreateY2RegisterToggle()
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            var toggle = new Switch();
            // "Selected" resolves against the row's binding context, so the switch starts in that
            // item's state.
            toggle.SetBinding(Switch.IsToggledProperty, new Binding("Selected"));
            // The last argument is passed as the string 'false' here and 'true' in
            // CreateY1RegisterToggle, and that is the only difference between the two switch
            // templates.
            toggle.SetValue(global::Caliburn.Micro.Xamarin.Forms.Message.AttachProperty, "[Event Toggled] = [Action ToggleGraphRegister($dataContext, $this.IsToggled, 'false')]");
            layout.Children.Add(toggle);
            var label = new Label();
            label.SetBinding(Label.TextProperty, new Binding("Id"));
            layout.Children.Add(label);
            return layout;
        }

        /// <summary>
        /// This label has no bindings, so it shows the same text whatever its binding context.
        /// </summary>
        internal object CreateNoReadoutLabel()
        {
            var label = new Label
            {
                Text = "Please start a readout to enable register selection"
            };
            return label;
        }

        internal object CreateY1RegisterToggle()
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            var toggle = new Switch();
            toggle.SetBinding(Switch.IsToggledProperty, new Binding("Selected"));
            // $dataContext passes the row's item and $this.IsToggled passes the switch's state
            // after the toggle.
            toggle.SetValue(global::Caliburn.Micro.Xamarin.Forms.Message.AttachProperty, "[Event Toggled] = [Action ToggleGraphRegister($dataContext, $this.IsToggled, 'true')]");
            layout.Children.Add(toggle);
            var label = new Label();
            label.SetBinding(Label.TextProperty, new Binding("Id"));
            layout.Children.Add(label);
            return layout;
        }

        internal object CreateGridHeaderColumn()
        {
            var column = new global::Syncfusion.SfDataGrid.XForms.GridTextColumn
            {
                // ColumnSizer None keeps the grid from resizing the column, so this width of 150
                // stays in effect.
                Width = 150,
                ColumnSizer = global::Syncfusion.SfDataGrid.XForms.ColumnSizer.None,
            };
            // MappingName chooses which row property the column reads, and it comes from the bound
            // item's RegisterName.
            column.SetBinding(global::Syncfusion.SfDataGrid.XForms.GridColumn.MappingNameProperty, new Binding("RegisterName"));
            column.SetBinding(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderTextProperty, new Binding("RegisterTranslation"));
            return column;
        }
    }
}
