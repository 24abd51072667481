/*
 * Holds the signed-in user's name and surname as the session answer gives them.
 */
namespace QuasaNex.Mobile.Models.Dtos.User
{
    public class UserDto
    {
        public string Name { get; set; }
        public string Surname { get; set; }
    }
}
