/*
 * A loading page that pulses its icon while visible. Appearing sets ShouldAnimate and starts the
 * loop, and disappearing clears it. The loop reads the flag only between cycles, so the current
 * pulse finishes before it stops.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuasaNex.Mobile.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomLoadingIndicator : ContentPage
    {
        public bool ShouldAnimate { get; set; }

        public CustomLoadingIndicator()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ShouldAnimate = true;
            // The loop is started through Task.Run, so OnAppearing returns without waiting for it.
            Task.Run(()=>AnimateLodingIcon());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ShouldAnimate = false;
        }

        /// <summary>
        /// Each cycle shrinks the icon to 0.86 and then grows it to 1.06, each step taking 500 ms,
        /// so one pulse lasts about one second.
        /// </summary>
        private async void AnimateLodingIcon()
        {
            while(ShouldAnimate)
            {
                await LoadingIcon.ScaleTo(0.86, 500);
                await LoadingIcon.ScaleTo(1.06, 500);
            }
        }
    }
}
