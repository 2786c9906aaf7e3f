/*
 * Backdrop page that gives LoggerPicker focus each time the back layer is revealed; its
 * binding-context and property-change overrides only call the base page.
 */
using Caliburn.Micro.Xamarin.Forms;
using PeldaVex.Mobile.Common.Converters;
using Syncfusion.XForms.Backdrop;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TasksViewOld : SfBackdropPage
	{
		public TasksViewOld()
		{
			InitializeComponent();

			BackLayerStateChanged += TasksView_BackLayerStateChanged;
		}

		void TasksView_BackLayerStateChanged(object sender, EventArgs e)
		{
			if(IsBackLayerRevealed)
            {
				// Dropping existing focus first makes the following Focus call take effect anew
				// even when the picker already holds focus.
				if(LoggerPicker.IsFocused)
                {
					LoggerPicker.Unfocus();
				}
				LoggerPicker.Focus();
			}
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
		}

		protected override void OnPropertyChanged(string propertyName = null)
        {
			base.OnPropertyChanged(propertyName);
        }
	}
}
