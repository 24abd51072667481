/*
 * Maps a palette colour name to a Color for bindings, and lets code such as map pins use the same
 * lookup through GetColor; one shared Colors instance serves every call.
 */
using System;
using System.Globalization;
using QuasaNex.Mobile.Resources;
using Xamarin.Forms;

namespace QuasaNex.Mobile.Converters
{
    /// <summary>
    /// Turns a palette colour name, such as "Blue", into its Colors entry.
    /// </summary>
    public class ResourceConverter : IValueConverter
    {
        private static readonly Colors _colors = new Colors();

        public static Color GetColor(string name) => (Color)_colors[name];

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetColor(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: a bound colour is never turned back into a name.
            throw new NotSupportedException();
        }
    }
}
