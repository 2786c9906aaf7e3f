/*
 * Reports to App Center: named events go to Analytics with their optional properties, and
 * exceptions go to Crashes.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter;
using PeldaVex.Interfaces;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace PeldaVex.Services
{
    public class EventService : ITrackEvents
    {
        public EventService()
        {

        }

        /// <summary>
        /// A null properties dictionary, the default, is passed on unchanged.
        /// </summary>
        public void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Analytics.TrackEvent(name, properties);
        }

        public void TrackError(Exception ex, IDictionary<string, string> properties = null)
        {
            Crashes.TrackError(ex);
        }
    }
}
