/*
 * Navigation service over Xamarin.Forms INavigation that pushes pages chosen by view model type.
 * GetPageByViewModel looks up the page type in the map filled by RegisterViewMapping, creates the
 * page and sets its binding context to a view model resolved from the app kernel. The navigation
 * methods push that page, give the view model its Page and call Init. XamarinFormsNav must be set
 * before any call. Each navigation empties the walkthrough steps, and optional flags can show a
 * loading overlay, an interstitial ad, the demo prompt or the next tooltip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using QuasaNex.Mobile.DependencyService;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.ViewModels;
using QuasaNex.Mobile.ViewModels.Login;
using Xamarin.Forms;

namespace QuasaNex.Mobile.Services
{
    public class XamarinFormsNavService : INavService
    {
        public event PropertyChangedEventHandler CanGoBackChanged;

        public INavigation XamarinFormsNav { get; set; }

        /// <summary>
        /// True only when there is a page below the current one, since a stack holding one page has
        /// nothing to pop to.
        /// </summary>
        public bool CanGoBack => XamarinFormsNav.NavigationStack != null && XamarinFormsNav.NavigationStack.Count > 1;

        private readonly IDictionary<Type, Type> _map = new Dictionary<Type, Type>();

        /// <summary>
        /// Compares exact runtime types, so a subclass of pageType does not match.
        /// </summary>
        public bool HasPageOnStack(Type pageType)
        {
            return XamarinFormsNav.NavigationStack.Any(p => p.GetType() == pageType);
        }

        /// <summary>
        /// Raises CanGoBackChanged whether or not a pop happened, so listeners re-read CanGoBack
        /// after every call.
        /// </summary>
        public async Task GoBack()
        {
            if (CanGoBack)
            {
                WalkthroughService.Instance.EmptySteps();
                await XamarinFormsNav.PopAsync();
            }
            OnCanGoBackChanged();
        }

        /// <summary>
        /// Skips the loading overlay and the one-second wait that NavigateTo uses. The demo flags
        /// are acted on only when the pushed page's binding context is a BaseViewModel.
        /// </summary>
        public async Task NavigateWithNoAnimationTo<TVM>(bool askForDemo = false, bool continueDemo = false) where TVM : BaseViewModel
        {
            WalkthroughService.Instance.EmptySteps();

            Page page = GetPageByViewModel(typeof(TVM));
            await NavigateToView(page);
            // After the push the top of the stack is the page just created, and its binding
            // context is the view model set in GetPageByViewModel.
            if(XamarinFormsNav.NavigationStack.Last().BindingContext is BaseViewModel)
            {
                var viewModel = (BaseViewModel)XamarinFormsNav.NavigationStack.Last().BindingContext;
                // The view model receives its page before Init runs.
                viewModel.Page = page;
                await viewModel.Init();

                if (askForDemo)
                {
                    await WalkthroughService.Instance.AskForDemo();
                }

                if(continueDemo)
                {
                    WalkthroughService.Instance.NextTooltip();
                }
            }
        }

        /// <summary>
        /// Steps run in a fixed order: empty walkthrough steps, show the overlay, wait 1000 ms,
        /// push and initialise, hide the overlay, then optionally show an ad, ask for the demo and
        /// advance the tooltip.
        /// </summary>
        public async Task NavigateTo<TVM>(bool showAdvertisement = false, bool askForDemo = false, bool continueDemo = false) where TVM : BaseViewModel
        {
            WalkthroughService.Instance.EmptySteps();
            ShowPageTransition();
            // Because of this fixed wait, every call to this overload takes at least one second.
            await Task.Delay(1000);
            Page page = GetPageByViewModel(typeof(TVM));
            await NavigateToView(page);
            if (XamarinFormsNav.NavigationStack.Last().BindingContext is BaseViewModel)
            {
                var viewModel = (BaseViewModel)XamarinFormsNav.NavigationStack.Last().BindingContext;
                viewModel.Page = page;
                await viewModel.Init();
            }
            // If page creation, the push or Init throws, this line is not reached and the overlay
            // stays shown.
            HidePageTransition();

            if (showAdvertisement)
            {
                ShowAdvertisment();
            }

            if(askForDemo)
            {
                await WalkthroughService.Instance.AskForDemo();
            }

            if(continueDemo)
            {
                WalkthroughService.Instance.NextTooltip();
            }
        }

        /// <summary>
        /// Runs the same sequence as the parameterless overload. Init receives the parameter only
        /// when the binding context is a BaseViewModel&lt;TParameter&gt;; otherwise the parameter
        /// is dropped.
        /// </summary>
        public async Task NavigateTo<TVM, TParameter>(TParameter parameter, bool showAdvertisement = false, bool askForDemo = false, bool continueDemo = false) where TVM : BaseViewModel
        {
            WalkthroughService.Instance.EmptySteps();
            ShowPageTransition();
            await Task.Delay(1000);
            Page page = GetPageByViewModel(typeof(TVM));
            await NavigateToView(page);
            // The type argument must match exactly: a view model deriving from BaseViewModel<int>,
            // navigated with TParameter string, skips Init.
            if (XamarinFormsNav.NavigationStack.Last().BindingContext is BaseViewModel<TParameter>)
            {
                var viewModel = (BaseViewModel<TParameter>)XamarinFormsNav.NavigationStack.Last().BindingContext;
                viewModel.Page = page;
                await viewModel.Init(parameter);
            }
            HidePageTransition();

            if (showAdvertisement)
            {
                ShowAdvertisment();
            }

            if (askForDemo)
            {
                await WalkthroughService.Instance.AskForDemo();
            }

            if (continueDemo)
            {
                WalkthroughService.Instance.NextTooltip();
            }
        }

        /// <summary>
        /// Clears the stored auth token and re-enables the walkthrough, then pushes a fresh login
        /// page and removes every page under it so login becomes the root. Init is not called on
        /// the login view model here.
        /// </summary>
        public async Task SignOut()
        {
            Settings.ApiAuthToken = string.Empty;
            Settings.ShouldShowWalkthrough = true;

            Page page = GetPageByViewModel(typeof(LoginViewModel));
            await NavigateToView(page);
            if (XamarinFormsNav.NavigationStack.Last().BindingContext is BaseViewModel)
            {
                var viewModel = (BaseViewModel)XamarinFormsNav.NavigationStack.Last().BindingContext;
                viewModel.Page = page;
            }
            // ClearBackStack runs after the push, so the stack never becomes empty while pages are
            // removed.
            await ClearBackStack();
        }

        /// <summary>
        /// Removes the page directly beneath the top one and leaves the visible page in place. It
        /// does nothing when the stack holds one page or fewer.
        /// </summary>
        public async Task RemoveLastView()
        {
            if (XamarinFormsNav.NavigationStack.Count > 1)
            {
                // With the stack [A, B, C], index Count - 2 picks B, leaving [A, C].
                var lastPage = XamarinFormsNav.NavigationStack[XamarinFormsNav.NavigationStack.Count - 2];
                XamarinFormsNav.RemovePage(lastPage);
            }
        }

        /// <summary>
        /// Removes every page below the top one, walking from just under the top down to index 0.
        /// </summary>
        public async Task ClearBackStack()
        {
            if (XamarinFormsNav.NavigationStack.Count <= 1)
                return;

            // Walking downward keeps the lower indexes valid as pages go. With [A, B, C], i=1
            // removes B to give [A, C], then i=0 removes A, leaving [C].
            for (int i = XamarinFormsNav.NavigationStack.Count - 2; i >= 0; i--)
            {
                XamarinFormsNav.RemovePage(XamarinFormsNav.NavigationStack[i]);
            }
        }

        /// <summary>
        /// Throws ArgumentException for a null uri. Otherwise it hands the uri to the platform
        /// through Device.OpenUri and leaves the navigation stack untouched.
        /// </summary>
        public async Task NavigateToUri(Uri uri)
        {
            if (uri == null)
                throw new ArgumentException("Invalid URI");

            Device.OpenUri(uri);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if this view model type is already registered.
        /// </summary>
        public void RegisterViewMapping(Type viewModel, Type view)
        {
            _map.Add(viewModel, view);
        }

        private async Task NavigateToView(Page view)
        {
            await XamarinFormsNav.PushAsync(view);
        }

        /// <summary>
        /// Throws ArgumentException when the view model type was never registered.
        /// </summary>
        private Page GetPageByViewModel(Type viewModelType)
        {
            if (!_map.TryGetValue(viewModelType, out Type viewType))
            {
                throw new ArgumentException(
                        $"No view found in view mapping for {viewModelType.FullName}.");
            }

            // Only a declared constructor taking no parameters is used, so every mapped page type
            // needs one.
            var page = viewType.GetTypeInfo().DeclaredConstructors
                .FirstOrDefault(dc => dc.GetParameters().Count() <= 0)?.Invoke(null)
                as Page;
            // Each call resolves the view model from the kernel held by App, so the transient
            // ToSelf bindings in the core module give a new view model per navigation.
            var viewModel = ((App)Application.Current).Kernel.GetService(viewModelType);

            page.BindingContext = viewModel;

            return page;
        }

        /// <summary>
        /// Uses the property name "CanGoBack" so bindings on that property refresh.
        /// </summary>
        private void OnCanGoBackChanged()
        {
            CanGoBackChanged?.Invoke(this, new PropertyChangedEventArgs("CanGoBack"));
        }

        /// <summary>
        /// The overlay comes from a platform implementation looked up through Xamarin.Forms
        /// DependencyService on each call.
        /// </summary>
        private void ShowPageTransition()
        {
            Xamarin.Forms.DependencyService.Get<ILodingIndicatorDependencyService>().ShowLoadingPage();
        }

        private void HidePageTransition()
        {
            Xamarin.Forms.DependencyService.Get<ILodingIndicatorDependencyService>().HideLoadingPage();
        }

        /// <summary>
        /// The ad is shown by a platform implementation looked up through DependencyService on each
        /// call.
        /// </summary>
        private void ShowAdvertisment()
        {
            Xamarin.Forms.DependencyService.Get<IAdInterstitialDependencyService>().ShowAd();
        }
    }
}
