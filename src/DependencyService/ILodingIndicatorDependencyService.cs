/*
 * Platform contract for a loading overlay: initialize it, optionally with a custom page, then show
 * and hide it.
 */
using Xamarin.Forms;

namespace QuasaNex.Mobile.DependencyService
{
    public interface ILodingIndicatorDependencyService
    {
        void InitLoadingPage(ContentPage loadingIndicatorPage = null);
        void ShowLoadingPage();
        void HideLoadingPage();
    }
}
