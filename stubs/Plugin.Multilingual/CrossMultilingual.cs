// Stand-in for the Plugin.Multilingual package, which is not served here: the device's culture
// is the machine's culture at start, and the chosen culture becomes the process's culture.
using System;
using System.Globalization;

namespace Plugin.Multilingual
{
    public static class CrossMultilingual
    {
        private static readonly Lazy<Multilingual> _current = new Lazy<Multilingual>(() => new Multilingual());

        public static Multilingual Current => _current.Value;
    }

    public class Multilingual
    {
        public CultureInfo DeviceCultureInfo { get; } = CultureInfo.CurrentUICulture;

        private CultureInfo _currentCultureInfo = CultureInfo.CurrentUICulture;

        /// <summary>
        /// The app's culture, kept here as well: the process's culture follows an async flow, so
        /// other flows would not see it.
        /// </summary>
        public CultureInfo CurrentCultureInfo
        {
            get => _currentCultureInfo;
            set
            {
                _currentCultureInfo = value;
                CultureInfo.CurrentCulture = value;
                CultureInfo.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentCulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
            }
        }
    }
}
