// Stands in for Syncfusion's SfBackdropPage (a page with a back layer revealed from under a front layer); it holds the
// layers and settings its pages give it and lays out or reveals nothing, as navigation shows no such page.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Backdrop
{
    public enum RevealOption
    {
        Auto,
        Fill
    }

    /// <summary>
    /// Adds nothing to ContentView, so it has none of the edge shape, corner radius or revealed
    /// height settings that Syncfusion's front layer offers.
    /// </summary>
    public class BackdropFrontLayer : ContentView
    {
    }

    public class BackdropBackLayer : ContentView
    {
    }

    public class SfBackdropPage : ContentPage
    {
        public static readonly BindableProperty FrontLayerProperty = BindableProperty.Create(nameof(FrontLayer), typeof(BackdropFrontLayer), typeof(SfBackdropPage), null);
        public static readonly BindableProperty BackLayerProperty = BindableProperty.Create(nameof(BackLayer), typeof(BackdropBackLayer), typeof(SfBackdropPage), null);
        public static readonly BindableProperty IsBackLayerRevealedProperty = BindableProperty.Create(nameof(IsBackLayerRevealed), typeof(bool), typeof(SfBackdropPage), false, BindingMode.TwoWay);
        public static readonly BindableProperty BackLayerRevealOptionProperty = BindableProperty.Create(nameof(BackLayerRevealOption), typeof(RevealOption), typeof(SfBackdropPage), RevealOption.Auto);
        public static readonly BindableProperty OpenIconProperty = BindableProperty.Create(nameof(OpenIcon), typeof(ImageSource), typeof(SfBackdropPage), null);
        public static readonly BindableProperty CloseIconProperty = BindableProperty.Create(nameof(CloseIcon), typeof(ImageSource), typeof(SfBackdropPage), null);

        /// <summary>Raised after the back layer is revealed or hidden again; never here.</summary>
        public event EventHandler BackLayerStateChanged;

        public BackdropFrontLayer FrontLayer
        {
            get => (BackdropFrontLayer)GetValue(FrontLayerProperty);
            set => SetValue(FrontLayerProperty, value);
        }

        public BackdropBackLayer BackLayer
        {
            get => (BackdropBackLayer)GetValue(BackLayerProperty);
            set => SetValue(BackLayerProperty, value);
        }

        public bool IsBackLayerRevealed
        {
            get => (bool)GetValue(IsBackLayerRevealedProperty);
            set => SetValue(IsBackLayerRevealedProperty, value);
        }

        public RevealOption BackLayerRevealOption
        {
            get => (RevealOption)GetValue(BackLayerRevealOptionProperty);
            set => SetValue(BackLayerRevealOptionProperty, value);
        }

        public ImageSource OpenIcon
        {
            get => (ImageSource)GetValue(OpenIconProperty);
            set => SetValue(OpenIconProperty, value);
        }

        public ImageSource CloseIcon
        {
            get => (ImageSource)GetValue(CloseIconProperty);
            set => SetValue(CloseIconProperty, value);
        }
    }
}
