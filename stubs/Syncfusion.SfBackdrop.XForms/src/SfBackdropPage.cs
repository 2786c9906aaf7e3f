// Stands in for Syncfusion's SfBackdropPage (a page with a back layer revealed from under a front layer).
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Backdrop
{
    public enum RevealOption
    {
        Auto,
        Fill
    }

    public class BackdropFrontLayer : ContentView
    {
    }

    public class BackdropBackLayer : ContentView
    {
    }

    public class SfBackdropPage : ContentPage
    {
        public static readonly BindableProperty FrontLayerProperty = BindableProperty.Create(nameof(FrontLayer), typeof(BackdropFrontLayer), typeof(SfBackdropPage), null,
            propertyChanged: (b, o, n) => ((SfBackdropPage)b).PlaceLayer((View)o, (View)n));
        public static readonly BindableProperty BackLayerProperty = BindableProperty.Create(nameof(BackLayer), typeof(BackdropBackLayer), typeof(SfBackdropPage), null,
            propertyChanged: (b, o, n) => ((SfBackdropPage)b).PlaceLayer((View)o, (View)n));
        public static readonly BindableProperty IsBackLayerRevealedProperty = BindableProperty.Create(nameof(IsBackLayerRevealed), typeof(bool), typeof(SfBackdropPage), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfBackdropPage)b).OnRevealChanged());
        public static readonly BindableProperty BackLayerRevealOptionProperty = BindableProperty.Create(nameof(BackLayerRevealOption), typeof(RevealOption), typeof(SfBackdropPage), RevealOption.Auto,
            propertyChanged: (b, o, n) => ((SfBackdropPage)b).ShowLayers());
        public static readonly BindableProperty OpenIconProperty = BindableProperty.Create(nameof(OpenIcon), typeof(ImageSource), typeof(SfBackdropPage), null);
        public static readonly BindableProperty CloseIconProperty = BindableProperty.Create(nameof(CloseIcon), typeof(ImageSource), typeof(SfBackdropPage), null);

        private readonly Grid _layers = new Grid();

        public SfBackdropPage()
        {
            Content = _layers;
        }

        /// <summary>Raised after the back layer is revealed or hidden again.</summary>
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

        /// <summary>Fill moves the front layer fully out of view while the back layer is revealed.</summary>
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

        /// <summary>The back layer lies under the front one.</summary>
        private void PlaceLayer(View oldLayer, View newLayer)
        {
            if (oldLayer != null)
                _layers.Children.Remove(oldLayer);
            if (newLayer != null)
                _layers.Children.Insert(newLayer is BackdropBackLayer ? 0 : _layers.Children.Count, newLayer);
            ShowLayers();
        }

        private void OnRevealChanged()
        {
            ShowLayers();
            BackLayerStateChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ShowLayers()
        {
            if (FrontLayer != null)
                FrontLayer.IsVisible = !(IsBackLayerRevealed && BackLayerRevealOption == RevealOption.Fill);
        }
    }
}
