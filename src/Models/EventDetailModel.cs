/*
 * Event detail data, including an optional end date and a map Pin from Xamarin.Forms.GoogleMaps
 * that is held alongside the raw latitude and longitude.
 */
using System;
using Xamarin.Forms.GoogleMaps;

namespace QuasaNex.Mobile.Models
{
    public class EventDetailModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int EventId { get; set; }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// Nullable, so an event may have no end date.
        /// </summary>
        public DateTime? EndDate { get; set; }
        public string Title { get; set; }
        public string UrlInformation { get; set; }
        public string EventImage { get; set; }
        public string Description { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public Pin Pin { get; set; }
    }
}
