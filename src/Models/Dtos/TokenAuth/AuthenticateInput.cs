namespace QuasaNex.Mobile.Models.Dtos.TokenAuth
{
    /// <summary>
    /// The server's answer to authenticate; IsValid is turned off only when the call failed.
    /// </summary>
    public class AuthenticateInput
    {
        public string AccessToken { get; set; }
        public int UserId { get; set; }
        public string FullName { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
