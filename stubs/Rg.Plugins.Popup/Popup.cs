// Stand-in for the Rg.Plugins.Popup package, which is not served here: popup pages are shown as
// modal pages of the application.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        protected virtual bool OnBackgroundClicked() => true;
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        private static INavigation Navigation => Application.Current.MainPage.Navigation;

        public Task PushAsync(Pages.PopupPage page, bool animate = true) => Navigation.PushModalAsync(page, animate);

        public Task PopAsync(bool animate = true) => Navigation.PopModalAsync(animate);
    }
}
