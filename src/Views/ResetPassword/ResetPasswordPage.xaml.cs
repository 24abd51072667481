/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML and hides the navigation bar.
 */
using QuasaNex.Mobile.ViewModels.ResetPassword;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuasaNex.Mobile.Views.ResetPassword {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ContentPage {
        /// <summary>
        /// Yields null whenever BindingContext is unset or not a ResetPasswordViewModel.
        /// </summary>
        ResetPasswordViewModel _vm => BindingContext as ResetPasswordViewModel;
        public ResetPasswordPage() {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

        }
    }
}
