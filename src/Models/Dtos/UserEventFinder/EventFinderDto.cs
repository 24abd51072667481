using System.Collections.Generic;

namespace QuasaNex.Mobile.Models.Dtos.UserEventFinder
{
    /// <summary>
    /// The events found; never null, so a failed search reads as an empty one.
    /// </summary>
    public class EventFinderDto
    {
        public List<EventDetailModel> Items { get; set; } = new List<EventDetailModel>();
    }
}
