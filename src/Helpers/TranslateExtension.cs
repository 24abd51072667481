using System;
using QuasaNex.Mobile.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuasaNex.Mobile.Helpers
{
    /// <summary>
    /// Gives the AppResources string of Text in AppResources.Culture, or the key itself when the
    /// resources have no such string.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(Text);
        }

        public string ProvideValue(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            return AppResources.ResourceManager.GetString(key, AppResources.Culture) ?? key;
        }
    }
}
