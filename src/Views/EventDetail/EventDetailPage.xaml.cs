/*
 * Code-behind for a compiled XAML page that builds its markup and reads its binding context as an
 * event-detail view model.
 */
using QuasaNex.Mobile.ViewModels.EventDetail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuasaNex.Mobile.Views.EventDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventDetailPage : ContentPage
    {
        public EventDetailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Yields null when BindingContext is unset or holds another type, because the as cast does
        /// not throw.
        /// </summary>
        private EventDetailViewModel _vm => BindingContext as EventDetailViewModel;
    }

}
