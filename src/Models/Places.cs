using QuasaNex.Mobile.Converters;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace QuasaNex.Mobile.Models
{
    /// <summary>
    /// One map item: the pin template binds Position, Address (the pin's label) and Icon (a marker
    /// in the named palette colour).
    /// </summary>
    public class Places
    {
        public Places(string title, string description, Position position, string color)
        {
            Title = title;
            Description = description;
            Position = position;
            Address = title;
            Icon = BitmapDescriptorFactory.DefaultMarker(ResourceConverter.GetColor(color));
        }

        public string Title { get; set; }
        public string Description { get; set; }
        public Position Position { get; set; }
        public string Address { get; set; }
        public BitmapDescriptor Icon { get; set; }
    }
}
