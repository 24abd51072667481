namespace QuasaNex.Mobile.Models.Dtos.Account
{
    /// <summary>
    /// The server's answer to register: whether the new account can log in.
    /// </summary>
    public class RegisterInput
    {
        public bool CanLogin { get; set; }
    }
}
