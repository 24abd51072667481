/*
 * Plain Google Maps map subclass with no behaviour added yet.
 */
using Xamarin.Forms.GoogleMaps;

namespace QuasaNex.Mobile.Controls
{
    public class CustomMap : Map
    {
        public CustomMap()
        {
        }
    }
}
