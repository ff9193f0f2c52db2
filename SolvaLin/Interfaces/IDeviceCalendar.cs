/*
 * Adds CalendarEvent entries to the device calendar, with either method reporting success or
 * failure as a ReturnMessage.
 */
using System.Threading.Tasks;
using SolvaLin.Models;

namespace SolvaLin.Interfaces
{
    public interface IDeviceCalendar
    {
        Task<ReturnMessage> AddEvent(CalendarEvent calendarEvent);
        Task<ReturnMessage> AddEventSilently(CalendarEvent calendarEvent);
    }
}
