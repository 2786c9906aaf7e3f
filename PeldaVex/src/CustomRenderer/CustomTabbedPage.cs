/*
 * A TabbedPage subclass whose constructor is empty, adding no behavior.
 */
using Xamarin.Forms;

namespace PeldaVex.CustomRenderer
{
    public class CustomTabbedPage : TabbedPage
    {
        public CustomTabbedPage()
        {
        }
    }
}
