namespace QuasaNex.Mobile.Models.Dtos.User
{
    /// <summary>
    /// The new name sent to update the user.
    /// </summary>
    public class UserFullNameOutput
    {
        public string Name { get; set; }
        public string Surname { get; set; }
    }
}
