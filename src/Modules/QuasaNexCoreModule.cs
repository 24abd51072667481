/*
 * Ninject module that binds each listed view model to itself, transient by Ninject's default, and
 * binds IAnalyticsService to one AppCenterAnalyticsService instance.
 */
using Ninject.Modules;
using QuasaNex.Mobile.Services;
using QuasaNex.Mobile.ViewModels.EvenFinder;
using QuasaNex.Mobile.ViewModels.Login;
using QuasaNex.Mobile.ViewModels.Profile;
using QuasaNex.Mobile.ViewModels.Signup;

namespace QuasaNex.Mobile.Modules
{
    public class QuasaNexCoreModule : NinjectModule
    {
        public override void Load()
        {
            Bind<LoginViewModel>().ToSelf();
            Bind<SignupViewModel>().ToSelf();
            Bind<ViewModels.Profile.ProfileViewModel>().ToSelf();
            Bind<EventFinderViewModel>().ToSelf();
            Bind<ViewModels.EventDetail.EventDetailViewModel>().ToSelf();
            // Singleton scope means every resolution of IAnalyticsService returns the same
            // instance from this kernel.
            Bind<IAnalyticsService>().To<AppCenterAnalyticsService>().InSingletonScope();
        }
    }
}
