/*
 * Drives the app's ICatalyst service against the stubbed host and GNSS receiver, judging outcomes
 * by the lines Host.Log records: intents, toasts, licence answers and survey starts. Login puts
 * the receiver that the settings name in range, with channels 3 and 7, and answers the login
 * intent. Restarted also feeds back the subscription answer, restarts the survey and waits for a
 * toast. The stubbed licence always refuses, so every survey ends in CAT_SUBSCRIPTION_NOT_VALID.
 * Host and receiver state is static, so the tests share one xUnit collection, which runs them one
 * at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidHost;
using CatalystFacade;
using SolvaLin.Dependency_Interfaces;
using SolvaLin.Droid;
using SolvaLin.Event_Handlers_and_Event_Arguments;
using Trimble.Ssi;
using Trimble.Ssi.Gnss;
using Trimble.Ssi.Interfaces.Gnss.Rtk;
using Xamarin.Forms;
using Xunit;

namespace SolvaLin.Tests
{
    [Collection("Host")]
    public class CatalystTests
    {
        const string Device = "R12 5831";
        /// <summary>
        /// The record text of an internal radio link set to channel 7, as it appears inside the
        /// survey lines the facade records.
        /// </summary>
        const string Channel7 = "InternalRadioLink { ChannelId = 7 }";

        // The app logs in; the receiver in range is the one the settings name.
        static ICatalyst Login(string surveytype = null, string port = "2101")
        {
            TestApp.Start();
            Receiver.Name = Device;
            // Receiver.Channels is static, so it is cleared first, or channels added by an earlier
            // test would still be in range.
            Receiver.Channels.Clear();
            Receiver.Channels.AddRange(new[] { new RadioChannel(3, 450.1), new RadioChannel(7, 458.525) });
            var catalyst = DependencyService.Get<ICatalyst>();
            catalyst.SetVRSSettings("R12", Device, "127.0.0.1", port, "surveyor", "secret", "MOUNT1", surveytype);
            // Without this the host leaves the login intent unanswered; the first test shows that
            // no activity then starts and a failure toast appears.
            Host.AnsweredActions.Add("com.trimble.tmm.LOGIN");
            catalyst.TrimbleMobileManagerLogin();
            return catalyst;
        }

        // Logged in, the subscription answer in, then the survey restarted as the app does on a later on-demand login.
        static ICatalyst Restarted(string surveytype, string until, string inRange = Device)
        {
            var catalyst = Login(surveytype);
            // Set only after Login has stored the settings, so a test can put a different receiver
            // in range than the one the app asks for.
            Receiver.Name = inRange;
            // Degrees in, radians out: the base survey line shows 52.5 × π/180 = 0.9163 for
            // latitude and -1.25 × π/180 = -0.02182 for longitude.
            catalyst.SetRoverLocation(52.5, -1.25, 45.5);
            // 42 is the login request code; the answered TID is recorded lowercased, as tid-ab12,
            // in the refused-subscription line.
            Host.Result(42, Result.Ok, new Intent().PutExtra("accountTID", "TID-AB12"));
            catalyst.RestartTrimbleSurvey();
            WaitFor(until);
            return catalyst;
        }

        static string[] Log()
        {
            lock (Host.Log)
                return Host.Log.ToArray();
        }

        // Until the line is recorded since from and the record stops growing.
        static void WaitFor(string line, int from = 0)
        {
            // n holds the previous length: n != (n = Log().Length) compares it with the new length
            // and stores the new one, and the -1 start forces at least one wait. The loop waits
            // 100 ms while the record still grows or still lacks the line, at most 100 times
            // (about 10 s), then returns without failing. Example: lengths 5, 8, 8 with the line
            // present stop at the third look.
            for (int i = 0, n = -1; i < 100 && (n != (n = Log().Length) || !Log().Skip(from).Contains(line)); i++)
                Task.Delay(100).Wait();
        }

        // Each line's first record since from comes after the one before.
        static void InOrder(int from, params string[] lines)
        {
            var log = Log().Skip(from).ToList();
            var at = lines.Select(l => log.IndexOf(l)).ToList();
            // IndexOf gives the first match or -1, and at[0] >= 0 requires the first line to be
            // there. A missing later line also fails the check: at = [2, -1] sorts to [-1, 2].
            // Equal positions pass, and the failure message is the log since from.
            Assert.True(at[0] >= 0 && at.SequenceEqual(at.OrderBy(i => i)), string.Join("\n", log));
        }

        [Fact]
        public void LoginSendsTheTmmIntentWhereAnsweredAndRefusedSubscriptionShows()
        {
            TestApp.Start();
            // With the login action not answered, no activity starts, a failure toast shows and
            // the busy flag ends cleared.
            DependencyService.Get<ICatalyst>().TrimbleMobileManagerLogin();
            Assert.DoesNotContain(Log(), l => l.StartsWith("activity for result 42"));
            Assert.Contains("toast: Trimble Mobile Manager Fail ", Log());
            Assert.False(CatalystConfiguration.Instance.isBusy);

            var catalyst = Login();
            Assert.True(catalyst.TMMLoggedIn);
            Assert.Contains(Log(), l => l.StartsWith("activity for result 42 -> Intent { act=com.trimble.tmm.LOGIN"));

            Host.Result(42, Result.Ok, new Intent().PutExtra("accountTID", "TID-AB12"));
            // The answer leads to LoadSubscription, which the stub always refuses, so nothing
            // afterwards may start a survey, load a driver or connect.
            Assert.Contains("catalyst subscription tid-ab12 refused", Log());
            Assert.Contains("toast: Subscription not loaded: CAT_SUBSCRIPTION_NOT_VALID", Log());
            Assert.DoesNotContain(Log(), l => l.StartsWith("catalyst survey") || l.Contains("driver loaded") || l.Contains("Connected"));
        }

        [Fact]
        public void OnDemandSendsTheTmmIntent()
        {
            TestApp.Start();
            // On-demand uses request code 43, one above login's 42.
            Host.AnsweredActions.Add("com.trimble.tmm.ONDEMAND");
            DependencyService.Get<ICatalyst>().TrimbleMobileManagerOnDemand();
            Assert.Contains(Log(), l => l.StartsWith("activity for result 43 -> Intent { act=com.trimble.tmm.ONDEMAND"));
        }

        [Theory]
        [InlineData(null, "catalyst survey RTX")]
        [InlineData("VRS", "catalyst survey VRS surveyor@127.0.0.1:2101/MOUNT1")]
        [InlineData("Rover", "catalyst survey StartRTXRover: " + Channel7 + ", RadioRoverSource { BaseStationIndex = 1, DataFormat = CmrPlus }, TRF_ETRF2000")]
        [InlineData("Base", "catalyst survey StartRTXBase: " + Channel7 + ", RadioBaseSource { Coordinates = Coordinates { Longitude = -0.02181661564992912, Latitude = 0.9162978572970231, Height = 45.5 }, StationIndex = 1, DataFormat = CmrPlus }, TRF_ETRF2000")]
        public void RestartConnectsToTheNamedReceiverAndTheSurveyIsRefused(string surveytype, string survey)
        {
            var refused = $"toast: {surveytype ?? "RTX"} survey: CAT_SUBSCRIPTION_NOT_VALID";
            var catalyst = Restarted(surveytype, refused);
            // The refusal from the earlier answer comes first; the restart still connects and
            // tries the survey, which is refused again.
            InOrder(0, "toast: Subscription not loaded: CAT_SUBSCRIPTION_NOT_VALID", "toast: Connected", survey, refused);

            CatalystEventArgs got = null;
            CatalystEventHandler handler = (s, e) => got = e;
            catalyst.LocationEvent += handler;
            // The stub receiver reports only while a survey runs, and the refused start left none,
            // so the handler must not fire.
            Receiver.Report(new PositionUpdateArgs { Latitude = 52.61, Longitude = -1.12, Solution = SolutionType.RtkFixed });
            catalyst.LocationEvent -= handler;
            Assert.Null(got);
        }

        [Fact]
        public void RestartWithTheNamedReceiverOutOfRangeStartsNoSurvey()
        {
            // The settings name R12 5831, but only R10 0001 is in range, so Connect gives
            // SENSOR_NOT_FOUND and no survey is tried.
            Restarted(null, "toast: Unable to connect: SENSOR_NOT_FOUND", "R10 0001");
            Assert.DoesNotContain(Log(), l => l.StartsWith("catalyst survey"));
        }

        [Fact]
        public void DisconnectAfterALoginDisconnectsTheReceiver()
        {
            var catalyst = Restarted(null, "toast: RTX survey: CAT_SUBSCRIPTION_NOT_VALID");
            var from = Log().Length;
            catalyst.DisconnectTrimbleSurvey();
            WaitFor("toast: Disconnected", from);
            Assert.Contains("toast: Disconnected", Log().Skip(from));
            // No survey ever ran, so disconnecting must neither try one nor announce its end.
            Assert.DoesNotContain(Log().Skip(from), l => l.StartsWith("catalyst survey") || l == "toast: Ending Survey");
        }

        [Fact]
        public async Task NtripSourceListHasTheCastersMountPointsNoneWhenUnreachable()
        {
            // Port 0 lets the system choose a free port, which becomes the caster port in the
            // settings.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var caster = Task.Run(async () =>
            {
                using var client = await listener.AcceptTcpClientAsync();
                var reader = new StreamReader(client.GetStream());
                var request = "";
                for (var line = await reader.ReadLineAsync(); line != ""; line = await reader.ReadLineAsync())
                    request += line + "\n";
                // Only the STR lines carry mount points; the CAS and NET lines must be skipped.
                await client.GetStream().WriteAsync(Encoding.ASCII.GetBytes("SOURCETABLE 200 OK\r\n\r\nCAS;caster;2101\r\nSTR;MOUNT1;Leicester\r\nNET;NET\r\nSTR;MOUNT2;Derby\r\nENDSOURCETABLE\r\n"));
                return request;
            });
            var catalyst = Login(port: ((IPEndPoint)listener.LocalEndpoint).Port.ToString());

            Assert.True(await catalyst.GetNTRIPSettings());
            Assert.Equal(new[] { "MOUNT1", "MOUNT2" }, await catalyst.ReadNtripSourceList().Task);
            // The request must carry Basic credentials built from the user name and password that
            // Login stored.
            Assert.Contains("Authorization: Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("surveyor:secret")), await caster);

            listener.Stop();
            Assert.False(await catalyst.GetNTRIPSettings());
            Assert.Null(await catalyst.ReadNtripSourceList().Task);
        }

        [Fact]
        public void BaseAndRoverNeedAConnectedReceiverWithTheChannel()
        {
            TestApp.Start();
            var facade = new CatalystFacadeWithBaseAndRover("app", Host.Application);
            Assert.Equal((DriverReturnCode.SENSOR_NOT_CONNECTED, ""), facade.StartInternalRadioBaseSurvey(52.5, -1.25, 45.5));

            Receiver.Name = Device;
            Receiver.Channels.Clear();
            Receiver.Channels.Add(new RadioChannel(3, 450.1));
            facade.Connect(Device);
            // Only channel 3 is in range, while both radio surveys need 458.525 MHz.
            var missing = (DriverReturnCode.CAT_LIVEDATA_OPTION_MISSING, "Error: 458.525MHz not available");
            Assert.Equal(missing, facade.StartInternalRadioBaseSurvey(52.5, -1.25, 45.5));
            Assert.Equal(missing, facade.StartInternalRadioRoverSurvey());

            Receiver.Channels.Add(new RadioChannel(7, 458.525));
            // With channel 7 present the base position is checked next, and 0, 0, 0 counts as not
            // configured.
            Assert.Equal((DriverReturnCode.CAT_SUBSCRIPTION_NOT_VALID, "Base position still needs to be configured"), facade.StartInternalRadioBaseSurvey(0, 0, 0));
        }
    }
}
