/*
 * Shows a string rating as five images. Tapping a star writes that star's number into the two-way
 * SelectedStarValue. A change to that value, to the image size or to any of the ten image paths
 * redraws all five stars through UpdateStars. The constructor only builds empty Image views, so
 * nothing is drawn until one of these values is set.
 */
using Xamarin.Forms;

namespace PeldaVex.Common.ViewModels.View
{
    /// <summary>
    /// A row of five star images. Tapping star n sets SelectedStarValue to "n" ("0" is no rating);
    /// stars up to the selected one show their full image, the others their empty image.
    /// </summary>
    public class RattingBar : StackLayout
    {
        /// <summary>
        /// Two-way, so a tap reaches the bound view model; setting the value it already holds
        /// raises no change and so no redraw.
        /// </summary>
        public static readonly BindableProperty SelectedStarValueProperty = BindableProperty.Create(nameof(SelectedStarValue), typeof(string), typeof(RattingBar), "0",
            BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => ((RattingBar)bindable).UpdateStars());

        /// <summary>
        /// The default -1 is passed on as the size request, which Xamarin.Forms treats as no size
        /// requested.
        /// </summary>
        public static readonly BindableProperty ImageWidthProperty = BindableProperty.Create(nameof(ImageWidth), typeof(double), typeof(RattingBar), -1.0,
            propertyChanged: (bindable, oldValue, newValue) => ((RattingBar)bindable).UpdateStars());

        public static readonly BindableProperty ImageHeightProperty = BindableProperty.Create(nameof(ImageHeight), typeof(double), typeof(RattingBar), -1.0,
            propertyChanged: (bindable, oldValue, newValue) => ((RattingBar)bindable).UpdateStars());

        private readonly Image[] _stars = new Image[5];
        private readonly string[] _fullImages = new string[5];
        private readonly string[] _emptyImages = new string[5];

        public RattingBar()
        {
            Orientation = StackOrientation.Horizontal;
            for (var i = 0; i < _stars.Length; i++)
            {
                // Each star captures its own string, so tapping the star at index 2 sets "3".
                var value = (i + 1).ToString();
                var tap = new TapGestureRecognizer();
                tap.Tapped += (sender, e) => SelectedStarValue = value;
                _stars[i] = new Image();
                _stars[i].GestureRecognizers.Add(tap);
                Children.Add(_stars[i]);
            }
        }

        public string SelectedStarValue
        {
            get => (string)GetValue(SelectedStarValueProperty);
            set => SetValue(SelectedStarValueProperty, value);
        }

        public double ImageWidth
        {
            get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public double ImageHeight
        {
            get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public string S1FullImage { get => _fullImages[0]; set => SetImage(_fullImages, 0, value); }
        public string S2FullImage { get => _fullImages[1]; set => SetImage(_fullImages, 1, value); }
        public string S3FullImage { get => _fullImages[2]; set => SetImage(_fullImages, 2, value); }
        public string S4FullImage { get => _fullImages[3]; set => SetImage(_fullImages, 3, value); }
        public string S5FullImage { get => _fullImages[4]; set => SetImage(_fullImages, 4, value); }
        public string S1EmptyImage { get => _emptyImages[0]; set => SetImage(_emptyImages, 0, value); }
        public string S2EmptyImage { get => _emptyImages[1]; set => SetImage(_emptyImages, 1, value); }
        public string S3EmptyImage { get => _emptyImages[2]; set => SetImage(_emptyImages, 2, value); }
        public string S4EmptyImage { get => _emptyImages[3]; set => SetImage(_emptyImages, 3, value); }
        public string S5EmptyImage { get => _emptyImages[4]; set => SetImage(_emptyImages, 4, value); }

        /// <summary>
        /// Every image setter redraws all five stars, so assigning the ten paths one by one redraws
        /// ten times.
        /// </summary>
        private void SetImage(string[] images, int index, string value)
        {
            images[index] = value;
            UpdateStars();
        }

        private void UpdateStars()
        {
            // A value that does not parse leaves selected at 0, so every star shows its empty
            // image; "3" shows full images at indexes 0 to 2, and any value above 5 fills all
            // five.
            int.TryParse(SelectedStarValue, out var selected);
            for (var i = 0; i < _stars.Length; i++)
            {
                var image = i < selected ? _fullImages[i] : _emptyImages[i];
                // A null or empty path clears the star's image instead of loading a file.
                _stars[i].Source = string.IsNullOrEmpty(image) ? null : ImageSource.FromFile(image);
                // The size is reapplied on each redraw, so a change to the width or height reaches
                // all five stars.
                _stars[i].WidthRequest = ImageWidth;
                _stars[i].HeightRequest = ImageHeight;
            }
        }
    }
}
