// Stand-in for Mono.Android's Android.Provider calendar contract and settings actions, and Android.Database.Sqlite's
// SQLiteException: the calendar is the host's content provider under these URIs.
using System;

namespace Android.Provider
{
    public static class CalendarContract
    {
        public static class Events
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.calendar/events");
        }

        public static class Reminders
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.calendar/reminders");
        }
    }

    public enum RemindersMethod
    {
        Alert = 1,
    }

    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}

namespace Android.Database.Sqlite
{
    public class SQLiteException : Exception
    {
    }
}
