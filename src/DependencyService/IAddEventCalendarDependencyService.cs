/*
 * Platform contract for adding an event to a device calendar and removing it by its eventId.
 */
using System;

namespace QuasaNex.Mobile.DependencyService
{
    public interface IAddEventCalendarDependencyService
    {
        void AddEvent(DateTime startDate, DateTime endDate, string title, string location, string description, int eventId, int calendarId);
        void DeleteEvent(int eventId);
    }
}
