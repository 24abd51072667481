/*
 * Shows a popup for toggling list items, bound to a PopUpControlModel built from the given items,
 * color key and single-selection flag. Taps toggle items through the model; closing pops the
 * popup, then dismisses the walkthrough tooltip for the button passed in.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System.Linq;
using QuasaNex.Mobile.ControlModels;
using QuasaNex.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuasaNex.Mobile.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPupUp : PopupPage
    {
        public PopUpControlModel _vm;
        private readonly CustomButton _customButton;

        public CustomPupUp(
            ListPopUpItemControModel selectableItems,
            CustomButton customButton,
            string color,
            bool isOnlyOneAllowed)
        {
            InitializeComponent();
            // The color argument is a resource key, not a color value, and is read after
            // InitializeComponent has loaded the page resources.
            Resources["BackgroundColor"] = Resources[color];
            _customButton = customButton;
            _vm = new PopUpControlModel(selectableItems, color, isOnlyOneAllowed);
            this.BindingContext = _vm;
        }

        void Items_OptionTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            var item = (PopUpItemControlModel)e.Item;
            _vm.ToggleSelectedItemCommand.Execute(item);
            // Selection state lives in each item's IsSelected, so the list's own selection is
            // cleared.
            items.SelectedItem = null;

            var targetBindingContext = this.BindingContext as PopUpControlModel;

            if (targetBindingContext.IsOnlyOneAllowed)
            {
                // Runs after the toggle, so the tapped item keeps its new state while items with
                // other Ids are deselected.
                targetBindingContext.Items.Where(i => i.Id != item.Id).ToList().ForEach(i => i.IsSelected = false);
            }
        }

        async void ClosePopup_Clicked(object sender, System.EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
            WalkthroughService.Instance.DismissTooltip(_customButton, true, false);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back button, so only the close button shuts the popup.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }
    }
}
