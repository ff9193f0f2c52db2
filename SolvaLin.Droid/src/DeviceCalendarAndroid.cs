/*
 * Adds calendar events on Android in two ways, and both return a ReturnMessage with a success
 * flag, a message and, on failure, the exception text. AddEvent fills an insert intent and opens
 * the device calendar so the user can confirm the event. AddEventSilently first checks calendar
 * read and write permission, then writes the event and a reminder directly through the content
 * resolver. Both convert the start and end DateTime values to epoch milliseconds with
 * GetDateTimeMS and tag the event with the device's default time zone. AddEvent contains no await,
 * so it runs synchronously even though it is async.
 */
using Android.Content;
using Android.Database.Sqlite;
using Android.OS;
using Android.Provider;
using SolvaLin.Interfaces;
using SolvaLin.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Java.Util;

[assembly: Dependency(typeof(SolvaLin.Droid.DeviceCalendarAndroid))]
namespace SolvaLin.Droid
{
    class DeviceCalendarAndroid : IDeviceCalendar
    {
        /// <summary>
        /// Adds an event with user interaction
        /// </summary>
        /// <param name="calendarEvent"></param>
        /// <returns></returns>
        public async Task<ReturnMessage> AddEvent(CalendarEvent calendarEvent)
        {
            // Any exception while building or starting the intent becomes a failed ReturnMessage
            // instead of propagating.
            try
            {
                //Get local timezone info
                Java.Util.TimeZone tz = Java.Util.TimeZone.Default;

                //Create intent, add extras and data, start the calendar interface
                Intent calIntent = new Intent(Intent.ActionInsert);

                // The same millisecond values go under both the event column names (dtstart/dtend)
                // and the beginTime/endTime extras, so whichever keys the calendar app reads give
                // the same times.
                calIntent.PutExtra("title", calendarEvent.Title);
                calIntent.PutExtra("description", calendarEvent.Details);
                calIntent.PutExtra("dtstart", GetDateTimeMS(calendarEvent.StartTime));
                calIntent.PutExtra("dtend", GetDateTimeMS(calendarEvent.EndTime));
                calIntent.PutExtra("beginTime", GetDateTimeMS(calendarEvent.StartTime));
                calIntent.PutExtra("endTime", GetDateTimeMS(calendarEvent.EndTime));
                calIntent.PutExtra("eventTimezone", tz.ID);
                calIntent.PutExtra("eventEndTimezone", tz.ID);

                // The daily recurrence rule is added only when RepeatEveryDay is set; otherwise
                // the event happens once.
                if (calendarEvent.RepeatEveryDay)
                    calIntent.PutExtra("rrule", "FREQ=DAILY");

                calIntent.SetData(CalendarContract.Events.ContentUri);
                // NewTask is required because the activity is started from the application context
                // and not from an Activity.
                calIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.NewDocument);
                Android.App.Application.Context.StartActivity(calIntent);

                return new ReturnMessage(true, "Device Calendar Launched");
            }
            catch (Exception ex)
            {
                return new ReturnMessage(false, "Unable to Launch Device Calendar", ex.ToString());
            }
        }

        /// <summary>
        /// Adds an event quietly without user input
        /// </summary>
        /// <param name="calendarEvent"></param>
        /// <returns></returns>
        public async Task<ReturnMessage> AddEventSilently(CalendarEvent calendarEvent)
        {
            try
            {
                // Permission is only checked and never requested here; if either permission is
                // missing, the method returns a failure without writing anything.
                bool permissionStatus = await CheckCalendarPermission();

                if (!permissionStatus)
                {
                    return new ReturnMessage(false, "App Does Not Permissions to Access Calendar");
                }

                //Get users configured timezone
                Java.Util.TimeZone tz = Java.Util.TimeZone.Default;

                var values = new ContentValues();
                // The event is always written to the calendar with id 1, whatever calendars exist
                // on the device.
                values.Put("calendar_id", 1); //The ID of the calendar that this event will be applied
                values.Put("title", calendarEvent.Title);
                values.Put("description", calendarEvent.Details);
                values.Put("dtstart", GetDateTimeMS(calendarEvent.StartTime));
                values.Put("dtend", GetDateTimeMS(calendarEvent.EndTime));
                values.Put("eventTimezone", tz.ID);
                // hasAlarm flags the event as having reminders, which matches the reminder row
                // inserted below.
                values.Put("hasAlarm", true);

                if (calendarEvent.RepeatEveryDay)
                    values.Put("rrule", "FREQ=DAILY");

                //Insert into the database
                var uri = Android.App.Application.Context.ContentResolver.Insert(CalendarContract.Events.ContentUri, values);

                // get the event ID that is the last element in the Uri
                var eventID = long.Parse(uri.LastPathSegment);

                // The reminder is linked by the id parsed from the inserted event's URI. For
                // example, a URI ending in /42 gives event_id 42 and an alert 5 minutes before the
                // start.
                ContentValues reminderValues = new ContentValues();
                reminderValues.Put("event_id", eventID);
                reminderValues.Put("minutes", 5);
                reminderValues.Put("method", (int)Android.Provider.RemindersMethod.Alert);

                Android.App.Application.Context.ContentResolver.Insert(CalendarContract.Reminders.ContentUri, reminderValues);

                return new ReturnMessage(true, "Calendar Event Added");
            }
            catch (SQLiteException ex)
            {
                // An SQLiteException from either insert is reported as a device calendar
                // configuration problem, and every other exception falls to the general handler
                // below.
                return new ReturnMessage(false, "Incorrect Calendar Configuration on Device", $"Google Account Must be Linked to Device: {ex}");
            }
            catch (Exception ex)
            {
                return new ReturnMessage(false, "Unexpected Error Occurred. Check the Logs", ex.ToString());
            }
        }

        /// <summary>
        /// Check permission to read and write to Calendar
        /// </summary>
        /// <returns></returns>
        private async Task<bool> CheckCalendarPermission()
        {
            var calendarReadPermission = new Xamarin.Essentials.Permissions.CalendarRead();
            var calendarWritePermission = new Xamarin.Essentials.Permissions.CalendarWrite();
            var calendarReadStatus = await calendarReadPermission.CheckStatusAsync();
            var calendarWriteStatus = await calendarWritePermission.CheckStatusAsync();

            // Both statuses must be Granted; any other status for either one, such as Denied or
            // Unknown, gives false.
            return calendarReadStatus == PermissionStatus.Granted && calendarWriteStatus == PermissionStatus.Granted;
        }

        /// <summary>
        /// Convert DateTime to Milliseconds
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private long GetDateTimeMS(DateTime dateTime)
        {

            // Starts from the current time in the default zone and overwrites the date and time of
            // day. The result is local time in milliseconds since the epoch.
            Java.Util.Calendar c = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.Default);
            // DateTime.Kind is not checked, so the numbers are treated as wall-clock time in the
            // default zone; for example, a UTC DateTime of 14:00 becomes 14:00 local. Any field
            // not set here, such as the day of week, is worked out again from the fields that are
            // set.
            c.Set(Java.Util.CalendarField.DayOfMonth, dateTime.Day);
            c.Set(Java.Util.CalendarField.HourOfDay, dateTime.Hour);
            c.Set(Java.Util.CalendarField.Minute, dateTime.Minute);
            c.Set(Java.Util.CalendarField.Second, dateTime.Second);
            c.Set(Java.Util.CalendarField.Millisecond, dateTime.Millisecond);
            // Java Calendar months start at zero, so a .NET month of 3 (March) is stored as 2.
            c.Set(Java.Util.CalendarField.Month, dateTime.Month - 1);
            c.Set(Java.Util.CalendarField.Year, dateTime.Year);

            return c.TimeInMillis;
        }
    }
}
