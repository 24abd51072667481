using System.Collections.Generic;

namespace QuasaNex.Mobile.Models.Dtos.UserPreference
{
    /// <summary>
    /// The ids of the user's categories and audiences.
    /// </summary>
    public class PreferencesDto
    {
        public List<int> Categories { get; set; } = new List<int>();
        public List<int> Audiences { get; set; } = new List<int>();
    }
}
