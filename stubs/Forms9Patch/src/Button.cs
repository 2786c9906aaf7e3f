// Stands in for Forms9Patch's Button and StateButton (clicks, images, toggle state).
using System;
using Xamarin.Forms;

namespace Forms9Patch
{
    /// <summary>
    /// This stub builds no content from Text, IconImage or BackgroundImage, and draws no shadow or
    /// border, so the button shows nothing; the Forms9Patch Button draws its text, icon and
    /// background.
    /// </summary>
    public class Button : ContentView, IButtonController
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button), null);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Button), Color.Default);
        public static readonly BindableProperty TintIconProperty = BindableProperty.Create(nameof(TintIcon), typeof(bool), typeof(Button), false);
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Button), false);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(float), typeof(Button), 0f);
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(Button), StackOrientation.Horizontal);
        public static readonly BindableProperty BackgroundImageProperty = BindableProperty.Create(nameof(BackgroundImage), typeof(Image), typeof(Button), null,
            propertyChanged: (b, o, n) => Adopt((Element)b, o, n));
        public static readonly BindableProperty IconImageProperty = BindableProperty.Create(nameof(IconImage), typeof(Image), typeof(Button), null,
            propertyChanged: (b, o, n) => Adopt((Element)b, o, n));

        public event EventHandler Clicked;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public bool TintIcon
        {
            get => (bool)GetValue(TintIconProperty);
            set => SetValue(TintIconProperty, value);
        }

        public bool HasShadow
        {
            get => (bool)GetValue(HasShadowProperty);
            set => SetValue(HasShadowProperty, value);
        }

        public float BorderWidth
        {
            get => (float)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public StackOrientation Orientation
        {
            get => (StackOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public Image BackgroundImage
        {
            get => (Image)GetValue(BackgroundImageProperty);
            set => SetValue(BackgroundImageProperty, value);
        }

        public Image IconImage
        {
            get => (Image)GetValue(IconImageProperty);
            set => SetValue(IconImageProperty, value);
        }

        /// <summary>A tap: raises Clicked unless the button is disabled.</summary>
        void IButtonController.SendClicked()
        {
            if (!IsEnabled)
                return;
            OnClicked();
            Clicked?.Invoke(this, EventArgs.Empty);
        }

        void IButtonController.SendPressed() { }

        void IButtonController.SendReleased() { }

        protected virtual void OnClicked() { }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            PassBindingContext(this, BackgroundImage, IconImage);
        }
    }

    /// <summary>
    /// This stub holds only a default and a disabled state, and neither changes the button's look
    /// as IsEnabled or IsSelected changes; the Forms9Patch StateButton also has a selected state
    /// and shows the state that matches.
    /// </summary>
    public class StateButton : Button
    {
        public static readonly BindableProperty DefaultStateProperty = BindableProperty.Create(nameof(DefaultState), typeof(ButtonState), typeof(StateButton), null,
            propertyChanged: (b, o, n) => Adopt((Element)b, o, n));
        public static readonly BindableProperty DisabledStateProperty = BindableProperty.Create(nameof(DisabledState), typeof(ButtonState), typeof(StateButton), null,
            propertyChanged: (b, o, n) => Adopt((Element)b, o, n));
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(StateButton), false, BindingMode.TwoWay);
        public static readonly BindableProperty ToggleBehaviorProperty = BindableProperty.Create(nameof(ToggleBehavior), typeof(bool), typeof(StateButton), false);
        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(StateButton), Color.Default);

        public ButtonState DefaultState
        {
            get => (ButtonState)GetValue(DefaultStateProperty);
            set => SetValue(DefaultStateProperty, value);
        }

        public ButtonState DisabledState
        {
            get => (ButtonState)GetValue(DisabledStateProperty);
            set => SetValue(DisabledStateProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public bool ToggleBehavior
        {
            get => (bool)GetValue(ToggleBehaviorProperty);
            set => SetValue(ToggleBehaviorProperty, value);
        }

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }

        /// <summary>With ToggleBehavior each tap flips IsSelected before Clicked is raised.</summary>
        protected override void OnClicked()
        {
            if (ToggleBehavior)
                IsSelected = !IsSelected;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            PassBindingContext(this, DefaultState, DisabledState);
        }
    }

    /// <summary>
    /// This stub's ButtonState carries only two images; the Forms9Patch ButtonState can also set
    /// text, colours and other button properties for its state.
    /// </summary>
    public class ButtonState : Element
    {
        public static readonly BindableProperty BackgroundImageProperty = BindableProperty.Create(nameof(BackgroundImage), typeof(Image), typeof(ButtonState), null,
            propertyChanged: (b, o, n) => ContentView.Adopt((Element)b, o, n));
        public static readonly BindableProperty IconImageProperty = BindableProperty.Create(nameof(IconImage), typeof(Image), typeof(ButtonState), null,
            propertyChanged: (b, o, n) => ContentView.Adopt((Element)b, o, n));

        public Image BackgroundImage
        {
            get => (Image)GetValue(BackgroundImageProperty);
            set => SetValue(BackgroundImageProperty, value);
        }

        public Image IconImage
        {
            get => (Image)GetValue(IconImageProperty);
            set => SetValue(IconImageProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ContentView.PassBindingContext(this, BackgroundImage, IconImage);
        }
    }
}
