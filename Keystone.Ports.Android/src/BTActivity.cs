/*
 * Declares an Android Activity subclass whose only member is an empty constructor.
 */
using Android.App;
namespace Keystone.Ports.Android
{
    public class BTActivity : Activity
    {
        public BTActivity()
        {

        }
    }
}
