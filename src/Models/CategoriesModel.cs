/*
 * Holds an id and a description, with no behavior beyond property storage.
 */
namespace QuasaNex.Mobile.Models
{
    public class CategoriesModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
