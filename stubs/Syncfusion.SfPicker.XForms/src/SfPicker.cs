// Stands in for Syncfusion's SfPicker (columns of items, the selected row, open/close as a dialog).
using System;
using System.Reflection;
using Xamarin.Forms;

namespace Syncfusion.SfPicker.XForms
{
    public enum PickerMode
    {
        Default,
        Dialog
    }

    public class SfPicker : global::Xamarin.Forms.View
    {
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(SfPicker), null);
        public static readonly BindableProperty ColumnHeaderTextProperty = BindableProperty.Create(nameof(ColumnHeaderText), typeof(object), typeof(SfPicker), null);
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfPicker), null);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfPicker), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfPicker)b).OnSelectionChanged(o, n));
        public static readonly BindableProperty ShowHeaderProperty = BindableProperty.Create(nameof(ShowHeader), typeof(bool), typeof(SfPicker), true);
        public static readonly BindableProperty ShowFooterProperty = BindableProperty.Create(nameof(ShowFooter), typeof(bool), typeof(SfPicker), false);
        public static readonly BindableProperty ShowColumnHeaderProperty = BindableProperty.Create(nameof(ShowColumnHeader), typeof(bool), typeof(SfPicker), false);
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPicker), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfPicker)b).OnIsOpenChanged((bool)n));
        public static readonly BindableProperty PickerModeProperty = BindableProperty.Create(nameof(PickerMode), typeof(PickerMode), typeof(SfPicker), PickerMode.Default);

        private static readonly ConstructorInfo SelectionArgsConstructor = typeof(SelectionChangedEventArgs).GetConstructor(
            BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { typeof(object), typeof(object) }, null);

        public event EventHandler Opened;

        public event EventHandler Closed;

        /// <summary>Raised whenever SelectedItem changes, whether picked or set from code.</summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        /// <summary>One header per column.</summary>
        public object ColumnHeaderText
        {
            get => GetValue(ColumnHeaderTextProperty);
            set => SetValue(ColumnHeaderTextProperty, value);
        }

        /// <summary>A list of items, or a list of such lists for several columns.</summary>
        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>The selected item, or a list with one item per column.</summary>
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public bool ShowHeader
        {
            get => (bool)GetValue(ShowHeaderProperty);
            set => SetValue(ShowHeaderProperty, value);
        }

        public bool ShowFooter
        {
            get => (bool)GetValue(ShowFooterProperty);
            set => SetValue(ShowFooterProperty, value);
        }

        public bool ShowColumnHeader
        {
            get => (bool)GetValue(ShowColumnHeaderProperty);
            set => SetValue(ShowColumnHeaderProperty, value);
        }

        /// <summary>True while the picker is shown (as a dialog in Dialog mode).</summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public PickerMode PickerMode
        {
            get => (PickerMode)GetValue(PickerModeProperty);
            set => SetValue(PickerModeProperty, value);
        }

        /// <summary>
        /// Opened and Closed fire as soon as IsOpen changes, and nothing is drawn, so no dialog
        /// appears even in Dialog mode, unlike Syncfusion's picker.
        /// </summary>
        private void OnIsOpenChanged(bool isOpen)
        {
            (isOpen ? Opened : Closed)?.Invoke(this, EventArgs.Empty);
        }

        private void OnSelectionChanged(object oldValue, object newValue)
        {
            // Handlers get Xamarin.Forms' SelectionChangedEventArgs, the only such type in scope
            // here. Its constructor taking two objects is not public, so it is reached by
            // reflection and given the old value first, then the new one.
            SelectionChanged?.Invoke(this, (SelectionChangedEventArgs)SelectionArgsConstructor.Invoke(new[] { oldValue, newValue }));
        }
    }
}
