/*
 * A grid-based selector control whose button opens an Rg.Plugins.Popup list, handing it the bound
 * item source, the button itself, the color name and the single-choice flag. Bindable properties
 * carry its label, tooltip text, color and selection. Changing Color swaps the BackgroundColor
 * resource for the one keyed by the color's name, and changing TooltipText recomputes whether a
 * tooltip should show. ItemSource and SelectedItems are declared two-way so changes can flow back
 * to the binding source.
 */
using System;
using QuasaNex.Mobile.ControlModels;
using QuasaNex.Mobile.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace QuasaNex.Mobile.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomMultiselect : Grid
    {

        /// <summary>
        /// Every change, whether through the CLR setter or a binding, runs OnToolTipTextChanged,
        /// which refreshes ShouldHasTooltip.
        /// </summary>
        public static readonly BindableProperty TooltipTextProperty =
            BindableProperty.Create(propertyName: "TooltipText",
                                returnType: typeof(string),
                                declaringType: typeof(CustomMultiselect),
                                defaultValue: string.Empty,
                                defaultBindingMode: BindingMode.OneWay,
                                propertyChanged: OnToolTipTextChanged);
        public string TooltipText
        {
            get => (string)GetValue(TooltipTextProperty);
            set => SetValue(TooltipTextProperty,value);
        }

        /// <summary>
        /// True when TooltipText is neither null nor empty. It is only recomputed on a TooltipText
        /// change, so it stays false while the default empty text is untouched.
        /// </summary>
        public bool ShouldHasTooltip { get; private set; }

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(propertyName: "Text",
                                returnType: typeof(string),
                                declaringType: typeof(CustomMultiselect),
                                defaultValue: string.Empty,
                                defaultBindingMode: BindingMode.OneWay
                                );
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value); 
        }

        /// <summary>
        /// Read only when the popup opens, so a change affects popups opened afterwards, not one
        /// already showing.
        /// </summary>
        public static readonly BindableProperty IsOnlyOneAllowedProperty =
            BindableProperty.Create(propertyName: "IsOnlyOneAllowed",
                                returnType: typeof(bool),
                                declaringType: typeof(CustomMultiselect),
                                defaultValue: false,
                                defaultBindingMode: BindingMode.OneWay);
        public bool IsOnlyOneAllowed
        {
            get => (bool)GetValue(IsOnlyOneAllowedProperty);
            set => SetValue(IsOnlyOneAllowedProperty, value);
        }

        /// <summary>
        /// The enum member name doubles as a resource key: setting Blue makes the callback copy
        /// Resources["Blue"] into Resources["BackgroundColor"]. The callback does not run for the
        /// default value, so until Color is set, BackgroundColor keeps whatever the XAML resources
        /// define.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(propertyName: "Color",
                                returnType: typeof(GlobalStyles.MainColors),
                                declaringType: typeof(CustomMultiselect),
                                defaultValue: GlobalStyles.MainColors.Blue,
                                defaultBindingMode: BindingMode.OneWay,
                                propertyChanged: OnColorChanged);
        public GlobalStyles.MainColors Color
        {
            get => (GlobalStyles.MainColors)GetValue(ColorProperty);
            set
            {
                SetValue(ColorProperty, value);
                // Repeats the swap done by OnColorChanged, because bindings and styles call
                // SetValue directly and reach only the callback.
                this.Resources["BackgroundColor"] = this.Resources[Color.ToString()];
            }
        }

        /// <summary>
        /// Given to the popup as the same object when it opens.
        /// </summary>
        public static readonly BindableProperty ItemSourceProperty =
            BindableProperty.Create(propertyName: "ItemSource",
                                returnType: typeof(ListPopUpItemControModel),
                                declaringType: typeof(CustomMultiselect),
                                defaultValue: new ListPopUpItemControModel(),
                                defaultBindingMode: BindingMode.TwoWay);
        public ListPopUpItemControModel ItemSource
        {
            get { return (ListPopUpItemControModel)GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }

        public static readonly BindableProperty SelectedItemsProperty =
            BindableProperty.Create(propertyName: "SelectedItems",
                                returnType: typeof(string),
                                declaringType: typeof(CustomMultiselect),
                                defaultValue: string.Empty,
                                defaultBindingMode: BindingMode.TwoWay);
        public string SelectedItems
        {
            get => (string)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }


        public CustomMultiselect()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the XAML-defined MultiselectButton, the same view passed to the popup's
        /// constructor.
        /// </summary>
        public View GetButton()
        {
            return MultiselectButton;
        }

        private static void OnColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CustomMultiselect uc = (CustomMultiselect)bindable;
            uc.ChangeColor();
        }

        private static void OnToolTipTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CustomMultiselect uc = (CustomMultiselect)bindable;
            uc.EveluateTooltipAvailability();
        }

        /// <summary>
        /// Needs a resource keyed by the current color's name in this control's Resources.
        /// </summary>
        private void ChangeColor()
        {
            this.Resources["BackgroundColor"] = this.Resources[Color.ToString()];
        }

        private void EveluateTooltipAvailability()
        {
            ShouldHasTooltip = !string.IsNullOrEmpty(TooltipText);
        }

        private async void OpenPopup_Clicked(object sender, EventArgs e)
        {
            // Disabled while the push is awaited so a second tap cannot stack another popup. It is
            // re-enabled as soon as PushAsync completes, with the animated push on.
            MultiselectButton.IsEnabled = false;
            CustomPupUp popup = new CustomPupUp(ItemSource, MultiselectButton, Color.ToString(), IsOnlyOneAllowed);
            await PopupNavigation.Instance.PushAsync(popup, true);
            MultiselectButton.IsEnabled = true;
        }
    }
}
