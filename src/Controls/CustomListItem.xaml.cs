/*
 * Handles taps on rows in a list inside this grid: the tapped row's model is handed to the app's
 * navigation service so it can open the event detail view for that item.
 */
using System;

using Ninject;

using QuasaNex.Mobile.ControlModels;
using QuasaNex.Mobile.Services;
using QuasaNex.Mobile.ViewModels.EventDetail;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuasaNex.Mobile.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomListItem : Grid
    {
        public CustomListItem()
        {
            InitializeComponent();
        }
        private async void Item_ListTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast assumes every row is bound to an ItemListCustomModel; any other item type
            // throws here.
            var selectEvent = (ItemListCustomModel)e.Item;
            // Clearing the selection keeps the tapped row from staying highlighted after
            // navigation.
            items.SelectedItem = null;
            await ((App)Application.Current).Kernel.Get<INavService>().NavigateTo<EventDetailViewModel, ItemListCustomModel>(selectEvent);
            
        }
    }
}
