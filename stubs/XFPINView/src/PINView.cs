// Stands in for XFPINView's PINView (PIN entry boxes).
using System;
using Xamarin.Forms;

namespace XFPINView
{
    public enum BoxShapeType
    {
        Square,
        Circle
    }

    public class PINView : View
    {
        /// <summary>
        /// Nothing here takes key presses, so PINValue changes only when code or a binding sets it.
        /// Each change to a value of exactly PINLength characters raises PINEntryCompleted, as
        /// typing the last digit does in XFPINView.
        /// </summary>
        public static readonly BindableProperty PINValueProperty = BindableProperty.Create(nameof(PINValue), typeof(string), typeof(PINView), "", BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((PINView)b).OnPINValueChanged((string)n));
        public static readonly BindableProperty PINLengthProperty = BindableProperty.Create(nameof(PINLength), typeof(int), typeof(PINView), 4);
        public static readonly BindableProperty BoxSizeProperty = BindableProperty.Create(nameof(BoxSize), typeof(double), typeof(PINView), 50d);
        public static readonly BindableProperty BoxShapeProperty = BindableProperty.Create(nameof(BoxShape), typeof(BoxShapeType), typeof(PINView), BoxShapeType.Square);
        public static readonly BindableProperty BoxBackgroundColorProperty = BindableProperty.Create(nameof(BoxBackgroundColor), typeof(Color), typeof(PINView), Color.Default);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(PINView), Color.Default);
        public static readonly BindableProperty AutoDismissKeyboardProperty = BindableProperty.Create(nameof(AutoDismissKeyboard), typeof(bool), typeof(PINView), false);

        /// <summary>Raised once the entered PIN reaches PINLength characters.</summary>
        public event EventHandler PINEntryCompleted;

        /// <summary>The digits typed so far; setting "" clears the boxes.</summary>
        public string PINValue
        {
            get => (string)GetValue(PINValueProperty);
            set => SetValue(PINValueProperty, value);
        }

        public int PINLength
        {
            get => (int)GetValue(PINLengthProperty);
            set => SetValue(PINLengthProperty, value);
        }

        public double BoxSize
        {
            get => (double)GetValue(BoxSizeProperty);
            set => SetValue(BoxSizeProperty, value);
        }

        public BoxShapeType BoxShape
        {
            get => (BoxShapeType)GetValue(BoxShapeProperty);
            set => SetValue(BoxShapeProperty, value);
        }

        public Color BoxBackgroundColor
        {
            get => (Color)GetValue(BoxBackgroundColorProperty);
            set => SetValue(BoxBackgroundColorProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public bool AutoDismissKeyboard
        {
            get => (bool)GetValue(AutoDismissKeyboardProperty);
            set => SetValue(AutoDismissKeyboardProperty, value);
        }

        /// <summary>Puts the keyboard focus on the PIN boxes.</summary>
        public void FocusBox()
        {
            Focus();
        }

        private void OnPINValueChanged(string value)
        {
            if (value == null || value.Length != PINLength)
                return;
            if (AutoDismissKeyboard)
                Unfocus();
            PINEntryCompleted?.Invoke(this, EventArgs.Empty);
        }
    }
}
