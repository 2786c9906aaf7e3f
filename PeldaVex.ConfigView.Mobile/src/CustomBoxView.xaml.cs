/*
 * Subclasses BoxView and adds no members of its own.
 */
using Xamarin.Forms;

namespace PeldaVex.ConfigView.Mobile
{
    public class CustomBoxView : BoxView
    {
        public CustomBoxView()
        {

        }
    }
}
