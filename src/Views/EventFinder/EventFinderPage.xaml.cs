/*
 * Code-behind for a page with a draggable bottom sheet whose views are also registered as
 * walkthrough steps. While a pan runs, the sheet follows the finger within a clamped range. On
 * release it snaps to the nearest of three height proportions through GetClosestLockState and
 * GetProportionCoordinate. Field y carries the sheet's resting translation between gestures.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using QuasaNex.Mobile.Services;
using QuasaNex.Mobile.ViewModels.EvenFinder;

namespace QuasaNex.Mobile.Views.EventFinder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventFinderPage : ContentPage
    {
        private double x;
        /// <summary>
        /// Last resting TranslationY of the bottom sheet; a running drag adds TotalY to it.
        /// </summary>
        private double y;

        /// <summary>
        /// Null whenever BindingContext is not an EventFinderViewModel, hence the guard below.
        /// </summary>
        EventFinderViewModel _vm => this.BindingContext as EventFinderViewModel;

        public EventFinderPage ()
        {
            this.InitializeComponent ();

            // adding elements to the walkthrough service
            WalkthroughService.Instance.AddNewSteps( new View [ ] {
                bottomSheet,
                locationField,
                datePickerField,
                millesSlider,
                swipeBoxView
            } );
        }


        #region Events

        protected override void OnBindingContextChanged () {
            base.OnBindingContextChanged ();

            if ( _vm == null )
                return;

            _vm.LocationField = locationField;
            _vm.DatePickerField = datePickerField;
            _vm.MillesField = millesSlider;
        }

        private void MillesSlider_ValueChanged ( object sender, ValueChangedEventArgs e ) {
            // Rounds to whole steps of 1, e.g. 3.6 becomes 4, so the label only ever shows
            // integers.
            var newStep = Math.Round ( e.NewValue / 1 ) * 1;
            millesSlider.Value = newStep;
            lblSlider.Text = millesSlider.Value.ToString ();
        }

        private async void OnPanUpdated ( object sender, PanUpdatedEventArgs e ) {
            switch ( e.StatusType ) {
                case GestureStatus.Running: {
                        // dismisses the walkthrough while the user drags the bottomsheet
                        WalkthroughService.Instance.DissmissAll ();
                        // Keeps newY between 0 and -0.75 × Height: with Height 800, y -200 and
                        // TotalY -500, -700 is clamped to -600.
                        var newY = Math.Max ( Math.Min ( 0, y + e.TotalY ), -Math.Abs ( this.Height * 0.25 - this.Height ) );
                        await bottomSheet.TranslateTo ( bottomSheet.X, newY, 20 );
                    }
                    break;

                case GestureStatus.Completed: {
                        y = bottomSheet.TranslationY;
                        // Math.Min(0, -1000) is -1000, so the snap point never goes above -1000:
                        // Height 1400 gives state 0.85 → 1190 → -1000.
                        var finalTranslation = Math.Max ( Math.Min ( 0, -1000 ), -Math.Abs ( GetClosestLockState ( ( e.TotalY + y ) ) ) );

                        // Direction only picks the easing; both branches go to the same target.
                        if ( IsSwipeUp ( e ) )
                            await bottomSheet.TranslateTo ( bottomSheet.X, finalTranslation, 250, Easing.SpringIn );
                        else
                            await bottomSheet.TranslateTo ( bottomSheet.X, finalTranslation, 250, Easing.SpringOut );

                        // Stored so the next drag starts from where the sheet settled.
                        y = bottomSheet.TranslationY;

                        // A negative target means the sheet was raised; otherwise it came back to
                        // 0.
                        if ( finalTranslation < 0 )
                            WalkthroughService.Instance.DismissTooltip ( bottomSheet, needDissmisAll: true, removeStep: false );
                        else
                            WalkthroughService.Instance.DismissTooltip ( swipeBoxView, needDissmisAll: true, removeStep: true );
                    }
                    break;
            }
        }

        #endregion

        #region Methods

        public bool IsSwipeUp ( PanUpdatedEventArgs e ) {
            // Screen Y grows downward, so a negative total means the finger moved up.
            if ( e.TotalY < 0 )
                return true;

            return false;
        }

        public double GetClosestLockState ( double TranslationY ) {
            var states = new double [ ] { 0, 0.5, 0.85 };

            // Absolute value maps an upward (negative) translation to a positive proportion of
            // page height, e.g. -500 / 800 = 0.625, nearest state 0.5.
            var normalizedY = Math.Abs ( TranslationY ) / this.Height;
            // Start above any possible distance; strict < keeps the earlier state on ties.
            double min = 10000;
            int index = 0;

            for ( int i = 0; i < states.Length; i++ ) {
                var newMin = Math.Abs ( states [ i ] - normalizedY );
                if ( newMin < min ) {
                    min = newMin;
                    index = i;
                }
            }

            var coordinate = states [ index ];
            return GetProportionCoordinate ( coordinate );
        }

        public double GetProportionCoordinate ( double proportion )
           => proportion * this.Height;

        #endregion
    }
}
