/*
 * Wraps an event with a display color and a map position for one list row. EventResume builds the
 * row caption from the event's dates and title.
 */
using QuasaNex.Mobile.Models;
using Xamarin.Forms.GoogleMaps;

namespace QuasaNex.Mobile.ControlModels
{
    public class ItemListCustomModel
    {
        public EventDetailModel Event { get; set; }
        public string Color { get; set; }
        public string EventResume
        {
            get
            {
                return GetDateString() + " - " + Event.Title;
            }
        }
        public Position Positions { get; set; }

        /// <summary>
        /// Yields the start time, then the end date followed by "/" when an end date exists, with
        /// no separator between them. Both parts use the current culture's short formats.
        /// </summary>
        private string GetDateString()
        {
            string endDate = Event.EndDate.HasValue ? Event.EndDate.Value.ToShortDateString() + "/" : string.Empty;
            return Event.StartDate.ToShortTimeString() + endDate;
        }
    }
}
