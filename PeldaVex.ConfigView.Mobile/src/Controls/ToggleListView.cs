/*
 * Shows the ImageList entry at SelectedIndex and advances to the next entry on each tap. The tap
 * runs ToggleCommand, which only writes SelectedIndex; OnPropertyChanged then reacts to that
 * write, or to a new ImageList, by swapping the Image source. The index wraps to 0 after the last
 * entry, and its two-way binding passes the new value back to the source.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PeldaVex.ConfigView.Mobile.Controls
{
	public class ToggleListView : ContentView
	{
		/// <summary>
		/// Only assigning a new list raises a property change; adding to or removing from the
		/// current list in place does not refresh the shown image.
		/// </summary>
		public static readonly BindableProperty ImageListProperty = BindableProperty.Create("ImageList", typeof(List<ImageSource>), typeof(ToggleListView), null, BindingMode.OneWay);
		public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(ToggleListView), 0, BindingMode.TwoWay);
		public static readonly BindableProperty AnimateProperty = BindableProperty.Create("Animate", typeof(bool), typeof(ToggleListView), false, BindingMode.OneWay);
		/// <summary>
		/// Defaults to false, so taps do nothing until Enabled is set to true.
		/// </summary>
		public static readonly BindableProperty EnabledProperty = BindableProperty.Create("Enabled", typeof(bool), typeof(ToggleListView), false, BindingMode.OneWay);

		public List<ImageSource> ImageList
		{
			get { return (List<ImageSource>)GetValue(ImageListProperty); }
			set { SetValue(ImageListProperty, value); }
		}
		public int SelectedIndex
		{
			get { return (int)GetValue(SelectedIndexProperty); }
			set { SetValue(SelectedIndexProperty, value); }
		}
		public bool Enabled
		{
			get { return (bool)GetValue(EnabledProperty); }
			set { SetValue(EnabledProperty, value); }
		}

        public bool Animate
		{
			get { return (bool)GetValue(AnimateProperty); }
			set { SetValue(AnimateProperty, value); }
		}

		ICommand _toggleCommand;

		Image _toggleImage;

		public ToggleListView()
		{
			_toggleImage = new Image
			{
				Aspect = Aspect.AspectFit,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
			};

			Content = _toggleImage;
			// Reading ToggleCommand here creates the command on first access, so the gesture and
			// the property share one instance.
			GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = ToggleCommand
			});
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);

			if (null == propertyName)
            {
				return;
            }

			if (SelectedIndex < 0)
            {
				return;
            }

			if (propertyName.Equals("ImageList"))
			{
				// With a null list the lifted comparison against null is false, so the image is
				// left unchanged.
				if (SelectedIndex < ImageList?.Count)
				{
					_toggleImage.Source = ImageList?[SelectedIndex];
				}
			}
            else if (propertyName.Equals("SelectedIndex"))
			{
                if (SelectedIndex < ImageList?.Count)
				{
					_toggleImage.Source = ImageList?[SelectedIndex];
				}
			}
		}

		public ICommand ToggleCommand => _toggleCommand
										 ?? (_toggleCommand = new Command(
											 () =>
											 {
												 if (!Enabled)
												 {
													 return;
												 }

                                                 if (0 == (ImageList?.Count ?? 0))
                                                 {
													 return;
                                                 }

                                                 int index = SelectedIndex;
                                                 // For example, with three images and index 2, the
                                                 // increment gives 3, which is not less than the
                                                 // count, so the index wraps to 0.
                                                 if ((++index) >= ImageList.Count)
                                                 {
													 SelectedIndex = 0;
                                                 }
                                                 else
                                                 {
													 SelectedIndex = index;
                                                 }

												 if (Animate)
												 {
                                                     // Started without awaiting, so the command returns
                                                     // at once: scale to half over 250 ms, hold 250 ms,
                                                     // then back to full over 250 ms.
                                                     Device.BeginInvokeOnMainThread(async () =>
                                                     {
                                                         await this.ScaleTo(0.5, 250, Easing.Linear);
														 await Task.Delay(250);
                                                         await this.ScaleTo(1, 250, Easing.Linear);
                                                     });
												 }
											 }));
	}
}
