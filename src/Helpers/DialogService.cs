using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QuasaNex.Mobile.Helpers
{
    /// <summary>
    /// Shows alerts on the page in front: the top of the modal stack, else the navigation page's
    /// current page.
    /// </summary>
    public class DialogService
    {
        /// <summary>
        /// Without cancel text the alert has one button and the answer is true.
        /// </summary>
        public async Task<bool> ShowMessage(string message, string title, string confirmText = null, string cancelText = null, Action<bool> afterHideCallback = null)
        {
            var page = GetFrontPage();
            bool result = true;
            if (string.IsNullOrEmpty(cancelText))
            {
                await page.DisplayAlert(title, message, confirmText ?? "OK");
            }
            else
            {
                result = await page.DisplayAlert(title, message, confirmText ?? "OK", cancelText);
            }
            afterHideCallback?.Invoke(result);
            return result;
        }

        public async Task ShowMessageBox(string message, string title)
        {
            await ShowMessage(message, title);
        }

        private static Page GetFrontPage()
        {
            var mainPage = Application.Current.MainPage;
            return mainPage.Navigation.ModalStack.LastOrDefault()
                ?? (mainPage as NavigationPage)?.CurrentPage
                ?? mainPage;
        }
    }
}
