namespace QuasaNex.Mobile.Models.Dtos.TokenAuth
{
    /// <summary>
    /// The credentials sent to authenticate.
    /// </summary>
    public class AuthenticateOutput
    {
        public string UserNameOrEmailAddress { get; set; }
        public string Password { get; set; }
    }
}
