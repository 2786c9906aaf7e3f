/*
 * Subclasses the Xamarin.Forms Entry control without adding or overriding any members.
 */
using Xamarin.Forms;

namespace PeldaVex.CustomRenderer
{
    public class CustomEntry : Entry
    {
    }
}
