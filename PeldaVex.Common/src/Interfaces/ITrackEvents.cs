using System;
using System.Collections.Generic;

namespace PeldaVex.Interfaces
{
    /// <summary>
    /// Usage events and caught errors, reported for statistics.
    /// </summary>
    public interface ITrackEvents
    {
        void TrackEvent(string name, IDictionary<string, string> properties = null);
        void TrackError(Exception ex, IDictionary<string, string> properties = null);
    }
}
