/*
 * Plain data holder pairing a numeric id with a description text.
 */
namespace QuasaNex.Mobile.Models
{
    public class AudiencesModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
