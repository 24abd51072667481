using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace QuasaNex.Mobile.Services
{
    /// <summary>
    /// Sends events to App Center Analytics and errors to App Center Crashes.
    /// </summary>
    public class AppCenterAnalyticsService : IAnalyticsService
    {
        public void TrackEvent(string eventKey)
        {
            Analytics.TrackEvent(eventKey);
        }

        public void TrackEvent(string eventKey, IDictionary<string, string> data)
        {
            Analytics.TrackEvent(eventKey, data);
        }

        /// <summary>
        /// Returns a task, so callers can discard it with "_ =".
        /// </summary>
        public Task TrackError(Exception exception)
        {
            Crashes.TrackError(exception);
            return Task.CompletedTask;
        }

        void IAnalyticsService.TrackError(Exception exception)
        {
            TrackError(exception);
        }

        public void TrackError(Exception exception, IDictionary<string, string> data)
        {
            Crashes.TrackError(exception, data);
        }
    }
}
