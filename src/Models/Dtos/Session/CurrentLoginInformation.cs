using QuasaNex.Mobile.Models.Dtos.User;

namespace QuasaNex.Mobile.Models.Dtos.Session
{
    /// <summary>
    /// The signed-in user of the session.
    /// </summary>
    public class CurrentLoginInformation
    {
        public UserDto User { get; set; }
    }
}
