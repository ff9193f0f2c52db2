// Stand-in for Mono.Android's Java.Util TimeZone, Calendar and UUID: the default zone is the machine's.
using System;
using System.Collections.Generic;

namespace Java.Util
{
    public class TimeZone : Java.Lang.Object
    {
        internal TimeZoneInfo Info;

        public static TimeZone Default => new TimeZone { Info = TimeZoneInfo.Local };

        /// <summary>
        /// Gives .NET's zone id, which on Windows is a Windows zone name rather than the tz id Java
        /// returns.
        /// </summary>
        public string ID => Info.Id;
    }

    public enum CalendarField
    {
        Year = 1,
        Month = 2,
        DayOfMonth = 5,
        HourOfDay = 11,
        Minute = 12,
        Second = 13,
        Millisecond = 14,
    }

    /// <summary>
    /// The current time in a zone; fields set are applied leniently when the time is read, as Java does.
    /// </summary>
    public class Calendar : Java.Lang.Object
    {
        TimeZoneInfo zone;
        DateTime now;
        readonly Dictionary<CalendarField, int> fields = new Dictionary<CalendarField, int>();

        public static Calendar GetInstance(TimeZone zone) => new Calendar { zone = zone.Info, now = TimeZoneInfo.ConvertTime(DateTime.UtcNow, zone.Info) };

        public void Set(CalendarField field, int value) => fields[field] = value;

        int Get(CalendarField field, int current) => fields.TryGetValue(field, out var value) ? value : current;

        public long TimeInMillis
        {
            get
            {
                var local = new DateTime(Get(CalendarField.Year, now.Year), 1, 1).AddMonths(Get(CalendarField.Month, now.Month - 1))
                    .AddDays(Get(CalendarField.DayOfMonth, now.Day) - 1).AddHours(Get(CalendarField.HourOfDay, now.Hour))
                    .AddMinutes(Get(CalendarField.Minute, now.Minute))
                    .AddSeconds(Get(CalendarField.Second, now.Second)).AddMilliseconds(Get(CalendarField.Millisecond, now.Millisecond));
                return new DateTimeOffset(local, zone.GetUtcOffset(local)).ToUnixTimeMilliseconds();
            }
        }
    }

    public class UUID : Java.Lang.Object
    {
        Guid value;

        public static UUID FromString(string name) => new UUID { value = Guid.Parse(name) };

        public override string ToString() => value.ToString();
    }
}
