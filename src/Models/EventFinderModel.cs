namespace QuasaNex.Mobile.Models
{
    /// <summary>
    /// Search filters: events within MilesAround miles of the position on StartDate (yyyy-MM-dd).
    /// </summary>
    public class EventFinderModel
    {
        public int MilesAround { get; set; }
        public string StartDate { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
