/*
 * Plain data for one calendar entry passed to IDeviceCalendar; nothing here checks that EndTime
 * follows StartTime.
 */
using System;

namespace SolvaLin.Models
{
    public class CalendarEvent
    {
        public string Title { get; set; }
        public string Details { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool RepeatEveryDay { get; set; }
    }
}
