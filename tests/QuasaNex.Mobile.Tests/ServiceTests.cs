/*
 * Service calls made with a token the server does not recognise are split by whether they need a
 * signed-in user. Anonymous lookups still return data, while session and preference calls come
 * back empty rather than throwing.
 */
using System.Threading.Tasks;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models;
using QuasaNex.Mobile.Services;
using Xunit;

namespace QuasaNex.Mobile.Tests
{
    public class ServiceTests
    {
        [Fact]
        public async Task AnonymousCallsWorkWithATokenTheServerDoesNotKnowAndSessionCallsFail()
        {
            new AppSession();
            // The token is set after the session is built, so this value is the one the services
            // send.
            Settings.ApiAuthToken = "expired";

            // These counts match the two languages and four categories that the signup picker
            // loads.
            Assert.Equal(2, (await new LanguageService().GetAll()).Count);
            Assert.Equal(4, (await new CategoryService().GetAll()).Count);
            Assert.NotNull((await new EvenFinderService().GetEvents(new EventFinderModel { MilesAround = 5, StartDate = "2020-01-01" })).Items);
            Assert.Null((await new SessionService().GetCurrentSession()).User);
            Assert.Empty((await new PreferenceService().GetPreferences()).Categories);
        }
    }
}
