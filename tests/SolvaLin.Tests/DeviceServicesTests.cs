/*
 * Exercises the Android implementations behind the app's dependency-service interfaces against the
 * fake Android host: calendar inserts, screen metrics and settings intents, location choice, the
 * RD8K listener, Bluetooth permission checks and toasts. Each test resolves a service with
 * DependencyService.Get, then drives the host's fakes (granted permissions, answered actions,
 * content rows, display metrics, location manager). It asserts on what the host logged or stored.
 * The shared Host collection keeps these classes from running in parallel, since all of them
 * change the same static host state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;
using Android.OS;
using static Android.Provider.CalendarContract;
using Android.Views;
using AndroidHost;
using SolvaLin.Dependency_Interfaces;
using SolvaLin.Dependency_Services;
using SolvaLin.Extra_Permissions;
using SolvaLin.GlobalEnums;
using SolvaLin.Interfaces;
using SolvaLin.Models;
using SolvaLin.RD8K;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using Permission = Android.Manifest.Permission;

namespace SolvaLin.Tests
{
    [Collection("Host")]
    public class DeviceServicesTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so the app is started before every test; the
        /// exact-log assertions below only hold if this leaves Host.Log empty.
        /// </summary>
        public DeviceServicesTests() => TestApp.Start();

        /// <summary>
        /// Fixed local start with an end 90 minutes later, so expected event times are known in
        /// advance; both are local DateTimes, turned into epoch milliseconds only when compared.
        /// </summary>
        static readonly DateTime start = new DateTime(2025, 1, 31, 9, 15, 0), end = start.AddMinutes(90);

        /// <summary>
        /// daily true must add a daily recurrence rule and false must add none, as the two calendar
        /// tests check.
        /// </summary>
        static CalendarEvent Survey(bool daily) => new CalendarEvent { Title = "Survey", Details = "Site A", StartTime = start, EndTime = end, RepeatEveryDay = daily };

        /// <summary>
        /// DateTimeOffset applies the machine's current offset to the local time, so the check
        /// holds in any time zone as long as the code under test converts with the same offset.
        /// </summary>
        static void AssertAt(DateTime expected, long ms) => Assert.Equal(new DateTimeOffset(expected).ToUnixTimeMilliseconds(), ms);

        /// <summary>
        /// Reads name=digits out of the logged intent text; the \b stops a match inside a longer
        /// key ending in the same letters, and a missing extra leaves an empty group so long.Parse
        /// throws and the test fails.
        /// </summary>
        static long Extra(string intent, string name) => long.Parse(Regex.Match(intent, $@"\b{name}=(\d+)").Groups[1].Value);

        [Fact]
        public async Task AddEventLaunchesTheCalendarInsertScreenWhereACalendarAppAnswers()
        {
            // No activity answers the insert action yet, so the launch must fail with this
            // message.
            var answer = await DependencyService.Get<IDeviceCalendar>().AddEvent(Survey(true));
            Assert.Equal((false, "Unable to Launch Device Calendar"), (answer.Success, answer.Message));

            // Marking INSERT as answered lets the fake host resolve the intent, so the same call
            // now succeeds.
            Host.AnsweredActions.Add(Intent.ActionInsert);
            answer = await DependencyService.Get<IDeviceCalendar>().AddEvent(Survey(true));

            Assert.True(answer.Success);
            Assert.Equal("Device Calendar Launched", answer.Message);
            // Exactly one activity launch may be logged, which also shows the failed first attempt
            // logged none.
            var sent = Assert.Single(Host.Log, l => l.StartsWith("activity -> "));
            // Details go out as description, both zone extras carry the local zone id, and
            // rrule=FREQ=DAILY appears because RepeatEveryDay was true.
            foreach (var part in new[] { "act=android.intent.action.INSERT", "dat=content://com.android.calendar/events", "title=Survey", "description=Site A",
                $"eventTimezone={TimeZoneInfo.Local.Id}", $"eventEndTimezone={TimeZoneInfo.Local.Id}", "rrule=FREQ=DAILY" })
                Assert.Contains(part, sent);
            // The event fields and the calendar screen's begin and end extras must all carry the
            // same epoch milliseconds as start and end.
            foreach (var (name, at) in new[] { ("dtstart", start), ("beginTime", start), ("dtend", end), ("endTime", end) })
                AssertAt(at, Extra(sent, name));
        }

        [Fact]
        public async Task AddEventSilentlyWritesTheEventAndItsReminder()
        {
            // Both read and write permissions are needed for the silent write; the theory below
            // tries each one alone.
            Host.GrantedPermissions.UnionWith(new[] { Permission.ReadCalendar, Permission.WriteCalendar });

            var answer = await DependencyService.Get<IDeviceCalendar>().AddEventSilently(Survey(false));

            Assert.True(answer.Success);
            // The last rows of the fake events and reminders tables are the ones this call
            // inserted.
            var ev = Host.Content.Rows(Events.ContentUri).Last();
            var reminder = Host.Content.Rows(Reminders.ContentUri).Last();
            // Expects calendar id 1, title, details, local zone id, hasAlarm true because a
            // reminder is attached, and no rrule column since the event is not daily.
            Assert.Equal(new object[] { 1, "Survey", "Site A", TimeZoneInfo.Local.Id, true, false }, new[] { ev["calendar_id"], ev["title"], ev["description"], ev["eventTimezone"], ev["hasAlarm"], ev.ContainsKey("rrule") });
            AssertAt(start, (long)ev["dtstart"]);
            AssertAt(end, (long)ev["dtend"]);
            // The reminder must point at the new event's _id, fire 5 minutes before, and carry
            // method value 1.
            Assert.Equal(new object[] { ev["_id"], 5, 1 }, new[] { reminder["event_id"], reminder["minutes"], reminder["method"] });
        }

        /// <summary>
        /// Runs with no permission, read only and write only; the empty InlineData hands params an
        /// empty array.
        /// </summary>
        [Theory]
        [InlineData]
        [InlineData(Permission.ReadCalendar)]
        [InlineData(Permission.WriteCalendar)]
        public async Task AddEventSilentlyWithoutCalendarPermissionsWritesNothing(params string[] granted)
        {
            Host.GrantedPermissions.UnionWith(granted);
            // Counting first makes the check "nothing added" regardless of rows already present.
            var before = Host.Content.Rows(Events.ContentUri).Count;

            var answer = await DependencyService.Get<IDeviceCalendar>().AddEventSilently(Survey(true));

            Assert.False(answer.Success);
            Assert.Equal(before, Host.Content.Rows(Events.ContentUri).Count);
        }

        [Fact]
        public void DeviceInterfaceMeasuresTheScreenOpensSettingsAndPlaysSounds()
        {
            var device = DependencyService.Get<IDeviceInterface>();
            var d = Host.Display;
            // Measurement happens before any assertion, so the shared display metrics are restored
            // even when the checks below fail.
            var saved = (d.WidthPixels, d.HeightPixels, d.Density, d.Xdpi, d.Ydpi);
            (d.WidthPixels, d.HeightPixels, d.Density, d.Xdpi, d.Ydpi) = (1200, 1600, 2, 200, 200);
            // 1200 px at density 2 gives a width of 600; 1200/200 = 6 in and 1600/200 = 8 in give
            // a diagonal of sqrt(36 + 64) = 10 in.
            var (width, diagonal) = (device.GetScreenWidth(), device.GetScreenDiagonalSize());
            (d.WidthPixels, d.HeightPixels, d.Density, d.Xdpi, d.Ydpi) = saved;

            device.GoToDeviceSettings(DeviceSettingsPages.DevelopmentSettings);
            device.GoToDeviceSettings(DeviceSettingsPages.LocaleSettings);
            device.GoToLocationSettings();
            // Non-short-circuit & makes all four sounds play even if one returns false, so the log
            // below stays complete.
            Assert.True(device.PlayBeep() & device.PlaySuccess() & device.PlayFailure() & device.PlayConfirm());

            Assert.Equal(600, width, 3);
            Assert.Equal(10, diagonal, 3);
            // Activity lines are cut to their act= token; the log must hold exactly the three
            // settings intents, then the four sounds, in call order.
            Assert.Equal(new[] { "act=android.settings.APPLICATION_DEVELOPMENT_SETTINGS", "act=android.settings.LOCALE_SETTINGS", "act=android.settings.LOCATION_SOURCE_SETTINGS",
                "played beep.wav", "played success.wav", "played failure.wav", "played confirm.wav" }, Host.Log.Select(l => l.StartsWith("activity") ? Regex.Match(l, @"act=\S+").Value : l));
        }

        /// <summary>
        /// Only network and gps are enabled, and each given provider's last fix replaces any
        /// earlier one; with no arguments no fixes are left.
        /// </summary>
        static void Locations(params (string provider, Location last)[] known)
        {
            var manager = (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
            manager.EnabledProviders.Clear();
            manager.EnabledProviders.AddRange(new[] { "network", "gps" });
            manager.LastKnownLocations.Clear();
            foreach (var (provider, last) in known)
                manager.LastKnownLocations[provider] = last;
        }

        /// <summary>
        /// Time is given in seconds and stored in milliseconds; the from extra lets a test see
        /// which fix was chosen.
        /// </summary>
        static Location Fix(string provider, long seconds, float accuracy, string from)
        {
            var extras = new Bundle();
            extras.PutString("from", from);
            return new Location(provider) { Time = seconds * 1000, Accuracy = accuracy, Extras = extras };
        }

        [Fact]
        public void LocationExtrasComeFromTheBestEnabledProvider()
        {
            var extras = DependencyService.Get<IExtraLocationValues>();
            // With no last known fixes the service returns an empty extras map.
            Locations();
            Assert.Empty(extras.GetLocationBundleExtras());

            // The passive fix is newest and most accurate but its provider is not enabled, so it
            // is skipped; of the enabled two, the gps fix, 10 s newer and more accurate, wins.
            Locations(("network", Fix("network", 600, 30, "network")), ("gps", Fix("gps", 610, 5, "gps")), ("passive", Fix("passive", 1000, 1, "passive")));
            Assert.Equal(new Dictionary<string, string> { ["from"] = "gps" }, extras.GetLocationBundleExtras());
        }

        /// <summary>
        /// Rows show the rule: newer by over 120 s wins whatever its accuracy, older by over 120 s
        /// loses; otherwise more accurate wins, equal accuracy goes to the newer, equal time and
        /// accuracy keeps the first, and a newer fix up to 200 worse still wins only when its
        /// provider matches the first's.
        /// </summary>
        [Theory]
        [InlineData(121, 10, 500, "gps", "second")]
        [InlineData(-121, 50, 5, "gps", "first")]
        [InlineData(-60, 50, 5, "gps", "second")]
        [InlineData(60, 10, 10, "gps", "second")]
        [InlineData(60, 10, 210, "network", "second")]
        [InlineData(60, 10, 210, "gps", "first")]
        [InlineData(60, 10, 211, "network", "first")]
        [InlineData(0, 10, 10, "gps", "first")]
        public void BestLocationFollowsTheRules(int newerBy, float firstAccuracy, float secondAccuracy, string secondFrom, string expected)
        {
            // The second fix is stored under gps but carries secondFrom as its own provider, so
            // the network rows compare two network fixes.
            Locations(("network", Fix("network", 600, firstAccuracy, "first")), ("gps", Fix(secondFrom, 600 + newerBy, secondAccuracy, "second")));

            Assert.Equal(expected, DependencyService.Get<IExtraLocationValues>().GetLocationBundleExtras()["from"]);
        }

        [Fact]
        public void RD8KPassesOnEveryLineUntilTheConnectionIsLostThenListensAgain()
        {
            var rd8k = DependencyService.Get<IRD8KDevice>();
            // Collects status names, NMEA lines and error texts in arrival order; the timed
            // TryTake below waits for events that arrive later, so a blocking collection is used.
            var seen = new BlockingCollection<string>();
            rd8k.OnConnectionStatus += (s, status) => seen.Add(status.ToString());
            rd8k.OnNMEAOutput += (s, line) => seen.Add(line);
            rd8k.OnError += (s, e) => seen.Add(e.Item1);
            // Waits up to 5 s for each event; a timeout puts "nothing" in its place, so the
            // sequence comparison shows where it stalled.
            string[] Take(int count) => Enumerable.Range(0, count).Select(_ => seen.TryTake(out var e, 5000) ? e : "nothing").ToArray();
            // Reads the listener's port from the latest rfcomm log line, which in the fake host
            // holds a loopback address.
            int Port() => int.Parse(Regex.Match(Host.Log.Last(l => l.StartsWith("rfcomm")), @"127\.0\.0\.1:(\d+)").Groups[1].Value);
            void Send(string text)
            {
                // Each send opens a new connection, writes and closes it; the close is what the
                // listener reports as LOST_CONNECTION.
                using (var client = new TcpClient("127.0.0.1", Port()))
                    client.GetStream().Write(Encoding.ASCII.GetBytes(text));
            }

            rd8k.StartListening();
            // A second start while listening must not open another listener: only one rfcomm line
            // is logged.
            rd8k.StartListening();
            Assert.Single(Host.Log, l => l.StartsWith("rfcomm"));
            Send("$GPGGA,1\r\n$GPGGA,2\r\n");
            // Both CRLF-terminated lines are delivered without their endings, followed by the loss
            // when the client closes.
            Assert.Equal(new[] { "LISTENING_FOR_CONNECTION", "ESTABLISHED", "$GPGGA,1", "$GPGGA,2", "LOST_CONNECTION" }, Take(5));

            rd8k.StartListening();
            // Keeps the first listener's port so the test can show StopListening really closed it.
            var stopped = Port();
            rd8k.StopListening();
            rd8k.StartListening();
            // Connecting to the stopped port must be refused.
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", stopped));
            Send("$GPGGA,3\r\n");
            // Two listen/established pairs, then only the line sent to the new listener, then its
            // loss.
            Assert.Equal(new[] { "LISTENING_FOR_CONNECTION", "ESTABLISHED", "LISTENING_FOR_CONNECTION", "ESTABLISHED", "$GPGGA,3", "LOST_CONNECTION" }, Take(6));
            // Nothing more may arrive within half a second; if something does, it becomes the
            // failure message.
            Assert.False(seen.TryTake(out var more, 500), more);
            // Stopped so the listener does not outlive the test.
            rd8k.StopListening();
        }

        /// <summary>
        /// From API 31 all three of SCAN, CONNECT and ADVERTISE must be granted, with one missing
        /// it is denied; on API 30 it is granted with none of them.
        /// </summary>
        [Theory]
        [InlineData(31, PermissionStatus.Granted, "SCAN", "CONNECT", "ADVERTISE")]
        [InlineData(31, PermissionStatus.Denied, "SCAN", "CONNECT")]
        [InlineData(30, PermissionStatus.Granted)]
        public async Task BluetoothPermissionsFromApi31AreScanConnectAndAdvertise(int sdk, PermissionStatus expected, params string[] granted)
        {
            Host.SdkInt = sdk;
            // Grants are given as suffixes and expanded to full android.permission names.
            Host.GrantedPermissions.UnionWith(granted.Select(p => "android.permission.BLUETOOTH_" + p));

            // Cast to the Essentials base permission so its status can be checked directly.
            var permission = (Permissions.BasePlatformPermission)DependencyService.Get<IBluetoothPlatformPermissions>();
            Assert.Equal(expected, await permission.CheckStatusAsync());
        }

        [Theory]
        [InlineData(ToastPlacement.Top, GravityFlags.Top)]
        [InlineData(ToastPlacement.Center, GravityFlags.Center)]
        [InlineData(ToastPlacement.Bottom, GravityFlags.Bottom)]
        public void ToastShowsTheTextAtThePlacement(ToastPlacement placement, GravityFlags gravity)
        {
            DependencyService.Get<IToastMessage>().ShowToast("Fix lost", placement);

            // The log must hold exactly the gravity set from the placement, then the shown text,
            // in that order.
            Assert.Equal(new[] { $"toast gravity {gravity}", "toast: Fix lost" }, Host.Log);
        }
    }
}
