/*
 * Builds the sign-up screen in code: a full-bleed SVG background sits under a scrollable form and
 * a "Back" link. The form grid stacks bound text entries, hidden red error labels, three
 * multiselects and a register button, each placed in its own row by small factory helpers. The
 * error labels and multiselects are kept in fields and registered by name in the page's name
 * scope. All bindings resolve against the page's BindingContext, which OnAppearing casts to
 * ValidationViewModel.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Svg.Forms;
using QuasaNex.Mobile.Controls;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Resources;
using QuasaNex.Mobile.Styles;
using QuasaNex.Mobile.Validations;
using QuasaNex.Mobile.ViewModels.Signup;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace QuasaNex.Mobile.Views.Signup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignupPage : ContentPage
    {
        private Label Signup_NameError;
        private Label Signup_SurenameError;
        private Label Signup_UsernameError;
        private Label Signup_PasswordError;
        private Label Signup_ConfirmPasswordError;
        private CustomMultiselect Languages;
        private Label Signup_LanguagesError;
        private CustomMultiselect Audiences;
        private Label Signup_AudiencesError;
        private CustomMultiselect Categories;
        private Label Signup_CategoriesError;

        public SignupPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
        }

        /// <summary>
        /// The cast throws if BindingContext is null or not a ValidationViewModel, so the page must
        /// be given one before it appears.
        /// </summary>
        protected override void OnAppearing()
        {
            ((ValidationViewModel)BindingContext).IsLoading = false;
        }

        /// <summary>
        /// The form grid has 17 auto rows (0–16) and a trailing star row. Entries use even rows 0–8
        /// with their error labels directly below on odd rows 1–9. The multiselects use rows 10, 12
        /// and 14 with errors in 11, 13 and 15, and the register button uses row 16.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new Colors();
            Title = "Sign Up";
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            var background = new SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("SignupFrame.svg"),
                Aspect = Aspect.AspectFill,
                FadeAnimationEnabled = false,
                LoadingDelay = 0
            };

            var formGrid = new Grid
            {
                Padding = new Thickness(45, 40),
                BackgroundColor = Color.Transparent,
                RowSpacing = 2,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            for (int row = 0; row < 17; row++)
                formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Signup_NameError = CreateErrorLabel(1, LayoutOptions.FillAndExpand);
            Signup_SurenameError = CreateErrorLabel(3, LayoutOptions.StartAndExpand);
            Signup_UsernameError = CreateErrorLabel(5, LayoutOptions.StartAndExpand);
            Signup_PasswordError = CreateErrorLabel(7, LayoutOptions.StartAndExpand);
            Signup_ConfirmPasswordError = CreateErrorLabel(9, LayoutOptions.StartAndExpand);

            Languages = CreateMultiselect(10, GlobalStyles.MainColors.Yellow, "Languages", "SelectLanguageText");
            Languages.SetValue(CustomMultiselect.IsOnlyOneAllowedProperty, true);
            Signup_LanguagesError = CreateErrorLabel(11, LayoutOptions.StartAndExpand);
            Audiences = CreateMultiselect(12, GlobalStyles.MainColors.LightPurple, "Audiences", "SelectAudiencesText");
            Signup_AudiencesError = CreateErrorLabel(13, LayoutOptions.StartAndExpand);
            Categories = CreateMultiselect(14, GlobalStyles.MainColors.Orange, "Categories", "SelectCategoriesText");
            Signup_CategoriesError = CreateErrorLabel(15, LayoutOptions.StartAndExpand);

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            AddName(nameScope, "Signup_NameError", Signup_NameError);
            AddName(nameScope, "Signup_SurenameError", Signup_SurenameError);
            AddName(nameScope, "Signup_UsernameError", Signup_UsernameError);
            AddName(nameScope, "Signup_PasswordError", Signup_PasswordError);
            AddName(nameScope, "Signup_ConfirmPasswordError", Signup_ConfirmPasswordError);
            AddName(nameScope, "Languages", Languages);
            AddName(nameScope, "Signup_LanguagesError", Signup_LanguagesError);
            AddName(nameScope, "Audiences", Audiences);
            AddName(nameScope, "Signup_AudiencesError", Signup_AudiencesError);
            AddName(nameScope, "Categories", Categories);
            AddName(nameScope, "Signup_CategoriesError", Signup_CategoriesError);

            var registerButton = new CustomButton();
            Grid.SetRow(registerButton, 16);
            registerButton.SetBinding(Button.CommandProperty, new Binding("RegisterCommand", BindingMode.TwoWay));
            registerButton.CustomBackgroundColor = (Color)FindResource("Blue");
            registerButton.CustomBorderColor = (Color)FindResource("Blue");
            registerButton.SetValue(CustomButton.CustomBorderRadiusProperty, 20);
            registerButton.SetValue(CustomButton.CustomBorderWidthProperty, 2d);
            registerButton.Text = Translate("SignupText");
            registerButton.VerticalOptions = LayoutOptions.Center;
            registerButton.Style = (Style)FindResource("WhiteText");

            formGrid.Children.Add(CreateEntry(0, "FirstNameText", "Signup.Name", Keyboard.Text, false));
            formGrid.Children.Add(Signup_NameError);
            formGrid.Children.Add(CreateEntry(2, "LastNameText", "Signup.Surename", Keyboard.Text, false));
            formGrid.Children.Add(Signup_SurenameError);
            formGrid.Children.Add(CreateEntry(4, "EmailText", "Signup.Username", Keyboard.Email, false));
            formGrid.Children.Add(Signup_UsernameError);
            formGrid.Children.Add(CreateEntry(6, "PasswordText", "Signup.Password", null, true));
            formGrid.Children.Add(Signup_PasswordError);
            formGrid.Children.Add(CreateEntry(8, "ConfirmPasswordText", "Signup.ConfirmPassword", null, true));
            formGrid.Children.Add(Signup_ConfirmPasswordError);
            formGrid.Children.Add(Languages);
            formGrid.Children.Add(Signup_LanguagesError);
            formGrid.Children.Add(Audiences);
            formGrid.Children.Add(Signup_AudiencesError);
            formGrid.Children.Add(Categories);
            formGrid.Children.Add(Signup_CategoriesError);
            formGrid.Children.Add(registerButton);

            var formStack = new StackLayout();
            Grid.SetRow(formStack, 0);
            formStack.Children.Add(formGrid);

            var scrollView = new ScrollView { Content = formStack };

            var backSpan = new Span
            {
                Text = Translate("Back"),
                TextColor = (Color)FindResource("Blue"),
                TextDecorations = TextDecorations.Underline
            };
            var backTap = new TapGestureRecognizer();
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, "GoLoginCommand");
            backTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "url");
            backSpan.GestureRecognizers.Add(backTap);

            var backText = new FormattedString();
            backText.Spans.Add(backSpan);

            var backLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = backText
            };

            var backStack = new StackLayout { Margin = new Thickness(0, 0, 0, 50) };
            Grid.SetRow(backStack, 1);
            backStack.Children.Add(backLabel);

            var contentGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.Children.Add(scrollView);
            contentGrid.Children.Add(backStack);

            var rootGrid = new Grid();
            rootGrid.Children.Add(background);
            rootGrid.Children.Add(contentGrid);

            Content = rootGrid;
        }

        private CustomEntry CreateEntry(int row, string placeholderKey, string textPath, Keyboard keyboard, bool isPassword)
        {
            var entry = new CustomEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                IsPassword = isPassword,
                Placeholder = Translate(placeholderKey),
                VerticalOptions = LayoutOptions.FillAndExpand,
                PlaceholderColor = (Color)FindResource("433C")
            };
            Grid.SetRow(entry, row);
            // Password entries pass null here, so they keep the entry's default keyboard.
            if (keyboard != null)
                entry.Keyboard = keyboard;
            entry.SetBinding(Entry.TextProperty, textPath);
            return entry;
        }

        private Label CreateErrorLabel(int row, LayoutOptions verticalOptions)
        {
            // Starts hidden and only becomes visible once something else sets IsVisible.
            var label = new Label
            {
                IsVisible = false,
                TextColor = (Color)FindResource("Red"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 11,
                HeightRequest = 15,
                VerticalOptions = verticalOptions,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(label, row);
            return label;
        }

        private CustomMultiselect CreateMultiselect(int row, object color, string itemsPath, string textKey)
        {
            var multiselect = new CustomMultiselect();
            Grid.SetRow(multiselect, row);
            multiselect.SetValue(CustomMultiselect.ColorProperty, color);
            multiselect.SetBinding(CustomMultiselect.ItemSourceProperty, itemsPath);
            multiselect.Text = Translate(textKey);
            return multiselect;
        }

        private static void AddName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // An existing StyleId is left unchanged, so the registered name becomes the StyleId
            // only when none was set.
            if (element.StyleId == null)
                element.StyleId = name;
        }

        private object FindResource(string key)
        {
            // The page's own Colors dictionary is checked first. On a miss, the application-level
            // dictionary indexer is used, which throws if the key is absent there too.
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        public class PassAcceptedEvent : EventArgs
        {
            public Dictionary<int, String> response { get; set; }
            public PassAcceptedEvent(Dictionary<int, String> _response) => response = _response;
        }
    }
}
