/*
 * Code-behind for a content view whose layout is declared in compiled XAML; the constructor builds
 * that layout, and two swipe handlers take swipe start and change events.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityLogView : ContentView
    {
        public ActivityLogView()
        {
            try
            {
                // Creates the child controls and bindings declared in the view's markup.
                InitializeComponent();
            }
            catch (Exception)
            {

            }
        }

        private void SwipeView_OnSwipeStarted(object sender, SwipeStartedEventArgs e)
        {
        }

        private void SwipeView_OnSwipeChanging(object sender, SwipeChangingEventArgs e)
        {
        }
    }
}
