/*
 * These tests drive the reset-password screen through the simulated phone that AppSession starts,
 * and judge each outcome from the front page, the alert, the error label and the session console.
 * A registered address gets a success alert, a mail line in the console and a return to login.
 * Empty, malformed or unknown addresses keep the page open with no alert and no mail.
 */
using QuasaNex.Mobile.Views.Login;
using QuasaNex.Mobile.Views.ResetPassword;
using Xunit;

namespace QuasaNex.Mobile.Tests
{
    public class ResetPasswordTests
    {
        [Fact]
        public void ARegisteredAddressGetsTheResetEmailAndReturnsToLogin()
        {
            // The address comes from AppSession.Register before the session starts, so the account
            // already exists when Continue is tapped.
            var email = AppSession.Register();
            var session = new AppSession();
            var phone = session.Start();
            phone.Tap("Forgot your password?");
            Assert.IsType<ResetPasswordPage>(phone.FrontPage);

            phone.Type("E-mail", email);
            phone.Tap("[button] Continue");

            Assert.Equal("We sent you an e-mail to reset your password.", phone.Alert?.Message);
            phone.Answer("OK");
            Assert.IsType<LoginPage>(phone.FrontPage);
            // The reset mail is checked through the "[mail]" line the session writes to its
            // console, matched on recipient and subject.
            Assert.Contains($"[mail] to: {email} subject: Reset your password", session.Console);
        }

        [Theory]
        [InlineData("", "This field is required")]
        [InlineData("ana@", "Type a valid e-mail")]
        [InlineData("nobody@mail.example", null)]
        public void MistakesAndUnknownAddressesStayOnThePage(string email, string error)
        {
            var session = new AppSession();
            var phone = session.Start();
            phone.Tap("Forgot your password?");
            phone.Type("E-mail", email);

            phone.Tap("[button] Continue");

            var page = phone.FrontPage;
            Assert.IsType<ResetPasswordPage>(page);
            Assert.Null(phone.Alert);
            Assert.Equal(error, LoginTests.Label(page, "ResetPasswordModel_UsernameError"));
            // No "[mail]" line at all proves that no case in this theory sent anything.
            Assert.DoesNotContain("[mail]", session.Console);
            phone.Tap("[link] Back");
            Assert.IsType<LoginPage>(phone.FrontPage);
        }
    }
}
