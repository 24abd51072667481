using Xamarin.Forms;

namespace QuasaNex.Mobile.Controls
{
    /// <summary>
    /// An entry with an icon and an error border colour, both drawn by the platform.
    /// </summary>
    public class CustomEntry : Entry
    {
        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(nameof(Icon), typeof(string), typeof(CustomEntry), null);

        public static readonly BindableProperty BorderErrorColorProperty =
            BindableProperty.Create(nameof(BorderErrorColor), typeof(Color), typeof(CustomEntry), Color.Default);

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public Color BorderErrorColor
        {
            get => (Color)GetValue(BorderErrorColorProperty);
            set => SetValue(BorderErrorColorProperty, value);
        }
    }
}
