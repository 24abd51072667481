/*
 * Chooses the UI culture from a saved language setting or the device culture, then builds the root
 * navigation on either the profile page or the login page, depending on whether an API token is
 * stored. Each start method creates a NavigationPage and a fresh Ninject kernel whose navigation
 * module is bound to that page's Navigation. It then resolves the matching view model as the
 * binding context and hands it the page.
 */
using Newtonsoft.Json;
using Ninject;
using QuasaNex.Mobile.Models;
using QuasaNex.Mobile.Modules;
using QuasaNex.Mobile.Resources;
using QuasaNex.Mobile.ViewModels.Login;
using QuasaNex.Mobile.ViewModels.Profile;
using QuasaNex.Mobile.Views.Login;
using QuasaNex.Mobile.Views.Profile;
using Plugin.Multilingual;
using System.Globalization;
using QuasaNex.Mobile.ViewModels;
using Xamarin.Forms;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using QuasaNex.Mobile.Helpers;

namespace QuasaNex.Mobile
{
    public partial class App : Application
    {

        public IKernel Kernel { get; set; }
        /// <summary>
        /// Only checks that a token is stored, not that it is still valid.
        /// </summary>
        public bool IsSignedIn => !string.IsNullOrEmpty(Settings.ApiAuthToken);
        public static int ScreenHeight { get; set; }
        public static int ScreenWidth { get; set; }

        public App()
        {
            InitializeComponent();

            //set language
            CrossMultilingual.Current.CurrentCultureInfo = string.IsNullOrEmpty(Settings.ApplicationLanguage)
                   ? CrossMultilingual.Current.DeviceCultureInfo : new CultureInfo(Settings.ApplicationLanguage);

            // Localized resources follow the same culture, so strings match the chosen language.
            AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;

            // The choice is made once, at construction.
            if (IsSignedIn)
            {
                StartOnMainPage();

            }
            else
            {
                StartOnLoginPage();

            }
        }



        public void StartOnMainPage()
        {
            var profilePage = new ProfilePage();
            var navigationPage = new NavigationPage(profilePage)
            {
                BarBackgroundColor = Color.White,
                BarTextColor = Color.Black
            };

            // Replaces any previous kernel, so view models resolved from it push pages onto this
            // navigation stack. LoadExtensions false stops Ninject from loading extension
            // assemblies.
            Kernel = new StandardKernel(new Ninject.NinjectSettings() { LoadExtensions = false }, new QuasaNexCoreModule(), new QuasaNexNavModule(navigationPage.Navigation));
            navigationPage.BindingContext = Kernel.Get<ProfileViewModel>();

            var profileView = (navigationPage.BindingContext as ProfileViewModel);
            // The view model gets a reference to its page.
            profileView.Page = profilePage;

            // Assigning MainPage replaces the whole root, discarding any earlier stack such as the
            // login flow.
            MainPage = navigationPage;
        }

        public void StartOnLoginPage()
        {
            var loginPage = new LoginPage();
            var navigationPage = new NavigationPage(loginPage)
            {
                BarBackgroundColor = Color.White,
                BarTextColor = Color.Black
            };

            Kernel = new StandardKernel(new Ninject.NinjectSettings() { LoadExtensions = false }, new QuasaNexCoreModule(), new QuasaNexNavModule(navigationPage.Navigation));
            // The login view model is resolved the same way, against the login navigation stack.
            navigationPage.BindingContext = Kernel.Get<LoginViewModel>();
            var loginView = (navigationPage.BindingContext as LoginViewModel);
            loginView.Page = loginPage;

            MainPage = navigationPage;
        }

        /// <summary>
        /// Registers Analytics and Crashes with App Center when the app starts.
        /// </summary>
        protected override void OnStart()
        {
            // Handle when your app starts
            AppCenter.Start("ios=YOUR_IOS_APP_SECRET;" +
                  "android=YOUR_ANDROID_APP_SECRET;",
                  typeof(Analytics), typeof(Crashes));
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
