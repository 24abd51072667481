/*
 * Builds the compiled XAML login view and hides the navigation bar for this page.
 */
using QuasaNex.Mobile.ViewModels.Login;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuasaNex.Mobile.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Null whenever BindingContext is unset or not a LoginViewModel, because of the as cast.
        /// </summary>
        private LoginViewModel _vm => this.BindingContext as LoginViewModel;

        public LoginPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
