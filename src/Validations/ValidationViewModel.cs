using QuasaNex.Mobile.Services;
using QuasaNex.Mobile.ViewModels;

namespace QuasaNex.Mobile.Validations
{
    /// <summary>
    /// A view model of a form page, with the page's loading state.
    /// </summary>
    public abstract class ValidationViewModel : BaseViewModel
    {
        private bool _isLoading;

        protected ValidationViewModel(INavService navService, IAnalyticsService analyticsService)
            : base(navService, analyticsService)
        {
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetObservableProperty(ref _isLoading, value);
        }
    }
}
