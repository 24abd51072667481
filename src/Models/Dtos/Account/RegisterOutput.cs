namespace QuasaNex.Mobile.Models.Dtos.Account
{
    /// <summary>
    /// The new account sent to register.
    /// </summary>
    public class RegisterOutput
    {
        public string Name { get; set; }
        public string Surname { get; set; }
        public string UserName { get; set; }
        public string EmailAddress { get; set; }
        public string Password { get; set; }
    }
}
