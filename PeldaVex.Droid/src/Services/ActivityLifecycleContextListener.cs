/*
 * Tracks which Android activity is current by receiving activity lifecycle callbacks and keeping
 * the latest activity in a weak reference. Other services read Activity, or Context when they need
 * any context, without holding the activity alive themselves.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Java.Lang;
using System;

namespace PeldaVex.Droid.Services
{
    class ActivityLifecycleContextListener : Java.Lang.Object, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Falls back to the application context when no activity is stored or the stored one has
        /// been collected.
        /// </summary>
        internal Context Context => Activity ?? Android.App.Application.Context;

        internal Activity Activity
        {
            get
            {
                // Returns null when the weak target is gone, so callers of Activity must handle
                // null.
                if (currentActivity.TryGetTarget(out var a))
                {
                    return a;
                }

                return null;
            }
            set
            {
                currentActivity.SetTarget(value);
            }
        }
        /// <summary>
        /// A weak reference keeps a finished activity collectable; it starts with no target.
        /// </summary>
        WeakReference<Activity> currentActivity = new WeakReference<Activity>(null);

        void Application.IActivityLifecycleCallbacks.OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            // Created, paused and resumed each overwrite the stored activity, so the most recent
            // of these events wins.
            Activity = activity;
        }

        /// <summary>
        /// Destroyed does not clear the reference; a destroyed activity can stay stored until
        /// another callback replaces it or it is collected.
        /// </summary>
        void Application.IActivityLifecycleCallbacks.OnActivityDestroyed(Activity activity)
        {
        }

        void Application.IActivityLifecycleCallbacks.OnActivityPaused(Activity activity)
        {
            Activity = activity;
        }

        void Application.IActivityLifecycleCallbacks.OnActivityResumed(Activity activity)
        {
            Activity = activity;
        }

        void Application.IActivityLifecycleCallbacks.OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        void Application.IActivityLifecycleCallbacks.OnActivityStarted(Activity activity)
        {
        }

        void Application.IActivityLifecycleCallbacks.OnActivityStopped(Activity activity)
        {
        }
    }
}
