/*
 * Ninject module that builds one XamarinFormsNavService around the INavigation given to its
 * constructor. It registers which page type each view model type maps to, then binds INavService
 * to that single instance.
 */
using Ninject.Modules;
using QuasaNex.Mobile.Services;
using QuasaNex.Mobile.ViewModels.EvenFinder;
using QuasaNex.Mobile.ViewModels.Login;
using QuasaNex.Mobile.ViewModels.Profile;
using QuasaNex.Mobile.ViewModels.ResetPassword;
using QuasaNex.Mobile.ViewModels.Signup;
using QuasaNex.Mobile.Views.EventDetail;
using QuasaNex.Mobile.Views.EventFinder;
using QuasaNex.Mobile.Views.Login;
using QuasaNex.Mobile.Views.Profile;
using QuasaNex.Mobile.Views.ResetPassword;
using QuasaNex.Mobile.Views.Signup;
using Xamarin.Forms;

namespace QuasaNex.Mobile.Modules
{
    public class QuasaNexNavModule : NinjectModule
    {
        private readonly INavigation _xfNav;

        /// <summary>
        /// The INavigation passed here is held until Load runs, so the module must be given the
        /// live navigation object before the kernel loads it.
        /// </summary>
        public QuasaNexNavModule(INavigation xamarinFormsNavigation)
        {
            _xfNav = xamarinFormsNavigation;
        }

        public override void Load()
        {
            var navService = new XamarinFormsNavService();
            navService.XamarinFormsNav = _xfNav;
            // Each view model type may be registered only once, because RegisterViewMapping adds
            // to a dictionary and a repeated key throws.
            navService.RegisterViewMapping(typeof(LoginViewModel), typeof(LoginPage));
            navService.RegisterViewMapping(typeof(ResetPasswordViewModel), typeof(ResetPasswordPage));
            navService.RegisterViewMapping(typeof(SignupViewModel), typeof(SignupPage));
            navService.RegisterViewMapping(typeof(ProfileViewModel), typeof(ProfilePage));
            navService.RegisterViewMapping(typeof(EventFinderViewModel), typeof(EventFinderPage));
            navService.RegisterViewMapping(typeof(ViewModels.EventDetail.EventDetailViewModel), typeof(EventDetailPage));
            // ToMethod returns the instance already built above, so every resolution shares the
            // same mapping and navigation object.
            Bind<INavService>().ToMethod(x => navService).InSingletonScope();
        }
    }
}
