using Xamarin.Forms;

namespace QuasaNex.Mobile.Controls
{
    /// <summary>
    /// The header of the shell's flyout: the app's title.
    /// </summary>
    public class FlyoutHeader : ContentView
    {
        public FlyoutHeader()
        {
            Content = new Label { Text = "QuasaNex", FontAttributes = FontAttributes.Bold, Margin = new Thickness(20) };
        }
    }
}
