using System.ComponentModel;
using System.Globalization;
using QuasaNex.Mobile.Resources;

namespace QuasaNex.Mobile.Helpers
{
    /// <summary>
    /// Holds the culture of the app's strings and tells bound texts when it changes.
    /// </summary>
    public class LocalizationResourceManager : INotifyPropertyChanged
    {
        public static LocalizationResourceManager Instance { get; } = new LocalizationResourceManager();

        public event PropertyChangedEventHandler PropertyChanged;

        private LocalizationResourceManager()
        {
        }

        public void SetCulture(CultureInfo language)
        {
            AppResources.Culture = language;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }
}
