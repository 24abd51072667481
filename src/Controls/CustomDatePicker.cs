/*
 * Adds three string bindable properties to DatePicker: an icon and the texts of the dialog's
 * positive and negative actions. Their wrappers only call GetValue or SetValue, so XAML, styles
 * and bindings can set them.
 */
using Xamarin.Forms;

namespace QuasaNex.Mobile.Controls
{
    /// <summary>
    /// A date picker with an icon and the texts of its dialog's buttons, drawn by the platform.
    /// </summary>
    public class CustomDatePicker : DatePicker
    {
        /// <summary>
        /// All three properties default to null, and nothing here gives a fallback text when they
        /// are left unset.
        /// </summary>
        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(nameof(Icon), typeof(string), typeof(CustomDatePicker), null);

        public static readonly BindableProperty PositiveActionTextProperty =
            BindableProperty.Create(nameof(PositiveActionText), typeof(string), typeof(CustomDatePicker), null);

        public static readonly BindableProperty NegativeActionTextProperty =
            BindableProperty.Create(nameof(NegativeActionText), typeof(string), typeof(CustomDatePicker), null);

        public string Icon
        {
            // A binding to Icon writes through IconProperty directly, so this wrapper is only a
            // convenience for code.
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public string PositiveActionText
        {
            get => (string)GetValue(PositiveActionTextProperty);
            set => SetValue(PositiveActionTextProperty, value);
        }

        public string NegativeActionText
        {
            get => (string)GetValue(NegativeActionTextProperty);
            set => SetValue(NegativeActionTextProperty, value);
        }
    }
}
