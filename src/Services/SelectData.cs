/*
 * A plain name and description pair with no behavior.
 */
namespace QuasaNex.Mobile.Services
{
    public class SelectData
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
