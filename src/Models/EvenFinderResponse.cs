/*
 * Data shape for one result item: start date, title, info URL, image, coordinates and id, with no
 * logic.
 */
using System;

namespace QuasaNex.Mobile.Models
{
    public class EvenFinderResponse
    {
        public DateTime StartDate { get; set; }
        public string Title { get; set; }
        public string UrlInformation { get; set; }
        public string EventImage { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int Id { get; set; }
    }
}
