using Xamarin.Forms;

namespace QuasaNex.Mobile.Effects
{
    /// <summary>
    /// Attached text of a picker's done button; drawing the button is the platform's part.
    /// </summary>
    public static class PickerDoneButtonEffect
    {
        public static readonly BindableProperty DoneButtonTextProperty =
            BindableProperty.CreateAttached("DoneButtonText", typeof(string), typeof(PickerDoneButtonEffect), null);

        public static string GetDoneButtonText(BindableObject view) => (string)view.GetValue(DoneButtonTextProperty);

        public static void SetDoneButtonText(BindableObject view, string value) => view.SetValue(DoneButtonTextProperty, value);
    }
}
