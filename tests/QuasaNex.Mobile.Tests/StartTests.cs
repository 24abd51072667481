using QuasaNex.Mobile.ViewModels.Login;
using QuasaNex.Mobile.Views.Login;
using Xamarin.Forms;
using Xunit;

namespace QuasaNex.Mobile.Tests
{
    public class StartTests
    {
        [Fact]
        public void SignedOutStartShowsTheLoginPage()
        {
            var phone = new AppSession().Start();

            var navigation = Assert.IsType<NavigationPage>(phone.App.MainPage);
            var page = Assert.IsType<LoginPage>(navigation.CurrentPage);
            Assert.IsType<LoginViewModel>(page.BindingContext);
            Assert.Contains("[button] Log in", phone.Render());
        }
    }
}
