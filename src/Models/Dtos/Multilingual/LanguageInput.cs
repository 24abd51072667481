namespace QuasaNex.Mobile.Models.Dtos.Multilingual
{
    /// <summary>
    /// A language of the server; Name is its culture name.
    /// </summary>
    public class LanguageInput
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
    }
}
