/*
 * Wraps each stored setting in a static property. Its getter reads CrossSettings.Current with a
 * fallback default, and its setter writes straight back, so values persist between app runs. The
 * private key constants name the stored entries, so renaming a key leaves the value saved under
 * the old name unread. The last three URLs are get-only expressions and are not stored at all.
 */
using Plugin.Settings;

namespace QuasaNex.Mobile.Helpers
{
    /// <summary>
    /// The app's settings, kept on the device through Plugin.Settings. The server settings default
    /// to the back end on this machine.
    /// </summary>
    public static class Settings
    {
        #region Keys

        /// <summary>
        /// Each key string is the name of a stored entry; changing it makes the getter fall back to
        /// its default for users who already have a stored value.
        /// </summary>
        private const string ApiAuthTokenKey = "api_auth_token";
        private const string ApplicationLanguageKey = "application_language";
        private const string FullNameKey = "full_name";
        private const string UserAddressKey = "user_address";
        private const string UserIdKey = "user_id";
        private const string UserLatitudeKey = "user_latitude";
        private const string UserLongitudeKey = "user_longitude";
        private const string ShouldShowWalkthroughKey = "should_show_walkthrough";
        private const string ShouldAskForDemoKey = "should_ask_for_demo";
        private const string BaseApiServerKey = "base_api_server";
        private const string ApiServerKey = "api_server";

        #endregion

        #region Setting Properties

        public static string ApiAuthToken
        {
            // A missing token reads as an empty string, not null.
            get => CrossSettings.Current.GetValueOrDefault(ApiAuthTokenKey, string.Empty);
            set => CrossSettings.Current.AddOrUpdateValue(ApiAuthTokenKey, value);
        }

        public static string ApplicationLanguage
        {
            get => CrossSettings.Current.GetValueOrDefault(ApplicationLanguageKey, string.Empty);
            set => CrossSettings.Current.AddOrUpdateValue(ApplicationLanguageKey, value);
        }

        public static string FullName
        {
            get => CrossSettings.Current.GetValueOrDefault(FullNameKey, string.Empty);
            set => CrossSettings.Current.AddOrUpdateValue(FullNameKey, value);
        }

        public static string UserAddress
        {
            get => CrossSettings.Current.GetValueOrDefault(UserAddressKey, string.Empty);
            set => CrossSettings.Current.AddOrUpdateValue(UserAddressKey, value);
        }

        public static int UserId
        {
            // Reads 0 when nothing is stored, which looks the same as a stored id of 0.
            get => CrossSettings.Current.GetValueOrDefault(UserIdKey, 0);
            set => CrossSettings.Current.AddOrUpdateValue(UserIdKey, value);
        }

        public static double UserLatitude
        {
            // An unset position reads as latitude 0 and longitude 0, not as missing.
            get => CrossSettings.Current.GetValueOrDefault(UserLatitudeKey, 0d);
            set => CrossSettings.Current.AddOrUpdateValue(UserLatitudeKey, value);
        }

        public static double UserLongitude
        {
            get => CrossSettings.Current.GetValueOrDefault(UserLongitudeKey, 0d);
            set => CrossSettings.Current.AddOrUpdateValue(UserLongitudeKey, value);
        }

        public static bool ShouldShowWalkthrough
        {
            // Defaults to true, so on a fresh install the walkthrough flag stays on until
            // something writes false; ShouldAskForDemo works the same way.
            get => CrossSettings.Current.GetValueOrDefault(ShouldShowWalkthroughKey, true);
            set => CrossSettings.Current.AddOrUpdateValue(ShouldShowWalkthroughKey, value);
        }

        public static bool ShouldAskForDemo
        {
            get => CrossSettings.Current.GetValueOrDefault(ShouldAskForDemoKey, true);
            set => CrossSettings.Current.AddOrUpdateValue(ShouldAskForDemoKey, value);
        }

        /// <summary>
        /// The server's API root; TokenAuth lives here.
        /// </summary>
        public static string BaseApiServer
        {
            // The two server settings are stored apart: writing BaseApiServer does not move
            // ApiServer, which keeps its own full path ending in /services/app.
            get => CrossSettings.Current.GetValueOrDefault(BaseApiServerKey, "http://127.0.0.1:21021/api");
            set => CrossSettings.Current.AddOrUpdateValue(BaseApiServerKey, value);
        }

        /// <summary>
        /// The application services under the API root.
        /// </summary>
        public static string ApiServer
        {
            get => CrossSettings.Current.GetValueOrDefault(ApiServerKey, "http://127.0.0.1:21021/api/services/app");
            set => CrossSettings.Current.AddOrUpdateValue(ApiServerKey, value);
        }

        /// <summary>
        /// Expression-bodied and not stored, so these three URLs can't be changed at run time.
        /// </summary>
        public static string BaseAdvertiseUrl => "https://advertise.quasanex.example/";

        /// <summary>
        /// The Google URL already carries its query string, so more parameters follow with &amp;;
        /// the Apple URL ends at daddr= and needs the destination appended.
        /// </summary>
        public static string BaseGoogleMapsUrl => "https://www.google.com/maps/dir/?api=1";

        public static string BaseAppleMapsUrl => "http://maps.apple.com/?daddr=";

        #endregion
    }
}
