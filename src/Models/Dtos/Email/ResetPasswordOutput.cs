namespace QuasaNex.Mobile.Models.Dtos.Email
{
    /// <summary>
    /// The address that asks for a password reset.
    /// </summary>
    public class ResetPasswordOutput
    {
        public string ToEmail { get; set; }
    }
}
