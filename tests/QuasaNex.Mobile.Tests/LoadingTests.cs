/*
 * Checks that the loading indicator page comes to the front while the app opens the event finder,
 * and that it is gone, with no modal left, once the app settles.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using QuasaNex.Mobile.Controls;
using QuasaNex.Mobile.Views.EventFinder;
using Xunit;

namespace QuasaNex.Mobile.Tests
{
    public class LoadingTests
    {
        [Fact]
        public void TheLoadingPageIsInFrontWhileTheAppWorksAndGoneAfter()
        {
            var phone = new AppSession().LogIn(AppSession.Register());
            // Taps the toolbar's map without waiting for the app to settle, to look at the screen meanwhile.
            var map = phone.FrontPage.ToolbarItems.Single(t => t.Name == "map");
            // Post queues the tap on the phone's main thread and returns at once, so the loop
            // below can check FrontPage every 10 ms for up to 5 seconds.
            phone.MainThread.Post(_ => ((Xamarin.Forms.IMenuItemController)map).Activate(), null);
            var seen = false;
            var clock = Stopwatch.StartNew();
            while (!seen && clock.ElapsedMilliseconds < 5000)
            {
                seen = phone.FrontPage is CustomLoadingIndicator;
                Thread.Sleep(10);
            }
            phone.Settle();

            Assert.True(seen);
            Assert.IsType<EventFinderPage>(phone.FrontPage);
            Assert.Empty(phone.App.MainPage.Navigation.ModalStack);
        }
    }
}
