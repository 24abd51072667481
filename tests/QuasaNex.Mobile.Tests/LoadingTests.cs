using System.Diagnostics;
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
            var map = phone.Find("[toolbar] map");
            phone.Render();

            // Taps without waiting for the app to settle, to look at the screen meanwhile.
            phone.MainThread.Post(_ => ((Xamarin.Forms.IMenuItemController)phone.FrontPage.ToolbarItems[0]).Activate(), null);
            var seen = false;
            var clock = Stopwatch.StartNew();
            while (!seen && clock.ElapsedMilliseconds < 5000)
            {
                seen = phone.FrontPage is CustomLoadingIndicator;
                Thread.Sleep(10);
            }
            phone.Settle();

            Assert.True(seen);
            Assert.Equal(1, map);
            Assert.IsType<EventFinderPage>(phone.FrontPage);
            Assert.Empty(phone.App.MainPage.Navigation.ModalStack);
        }
    }
}
