/*
 * Covers the app's traffic with other apps: opening the AR and scanner apps, sending features,
 * location and close commands to the AR app, receiving recorded features and scanner data by
 * broadcast, and starting or stopping the background service through MessagingCenter. Outgoing
 * intents are checked from host log lines, which carry act= and pkg= fields and extras. Incoming
 * data is checked by subscribing to the message the receiver publishes and unsubscribing right
 * after the broadcast. Polygon WKT closing is checked last.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using AndroidHost;
using SolvaLin.Background_Service;
using SolvaLin.DependencyInterfaces;
using SolvaLin.Droid;
using SolvaLin.Interfaces;
using SolvaLin.Models;
using SolvaLin.PELRITOLibrary;
using SolvaLin.Utils;
using Xamarin.Forms;
using Xunit;

namespace SolvaLin.Tests
{
    [Collection("Host")]
    public class OtherAppsTests
    {
        const string KAR = "com.daldarix.kar.androidApp";
        const string Scanner = "com.daldarix.kscanner";
        readonly MainActivity main = TestApp.Start();

        /// <summary>
        /// Pairs a flat coordinate list: 1, 2, 3, 4.5 gives (1, 2) and (3, 4.5); an odd trailing
        /// value is dropped by the integer division.
        /// </summary>
        static List<pelritoNode> Nodes(params double[] xy) => Enumerable.Range(0, xy.Length / 2).Select(i => new pelritoNode { x = xy[2 * i], y = xy[2 * i + 1] }).ToList();

        /// <summary>
        /// The space after the action stops a longer action with the same start from matching;
        /// Single fails on none or several lines.
        /// </summary>
        static string Sent(string action) => Host.Log.Single(l => l.Contains($"act={action} "));

        [Fact]
        public void ArAppIsOpenedOnlyWhenInstalled()
        {
            var ar = DependencyService.Get<IARAppCommunicator>();
            // Without the package installed, opening does nothing at all: no intent is logged.
            Assert.False(ar.ArAppInstalled());
            ar.OpenAppForARPointRecording();
            Assert.Empty(Host.Log);

            Host.InstalledPackages.Add(KAR);
            // Line recording and viewing use custom actions that must resolve to an activity;
            // point recording is a plain MAIN launch of the package.
            Host.AnsweredActions.UnionWith(new[] { $"{KAR}.LAUNCH_RECORD_LINE", $"{KAR}.LAUNCH_ASSET_VIEWER" });
            Assert.True(ar.ArAppInstalled());
            ar.OpenAppForARPointRecording();
            ar.OpenAppForARLineRecording();
            ar.OpenAppForARViewing();
            Assert.Contains($"pkg={KAR}", Sent(Intent.ActionMain));
            Assert.StartsWith("activity ->", Sent($"{KAR}.LAUNCH_RECORD_LINE"));
            Assert.StartsWith("activity ->", Sent($"{KAR}.LAUNCH_ASSET_VIEWER"));
        }

        [Theory]
        [InlineData(pelritoFeature.pelritoFeatureType.PELRITO_POINT, "ADD_POINT", "POINT (1 2)")]
        [InlineData(pelritoFeature.pelritoFeatureType.PELRITO_LINE, "ADD_LINE", "LINESTRING (1 2, 3 4.5)")]
        [InlineData(pelritoFeature.pelritoFeatureType.PELRITO_POLYGON, "ADD_POLYGON", "POLYGON ((1 2, 3 4.5, 1 2))")]
        public void FeaturesAreSentToTheArAppAsWkt(pelritoFeature.pelritoFeatureType type, string action, string wkt)
        {
            // Same two nodes for every type; the polygon case expects the first node appended to
            // close the ring.
            var feature = new pelritoFeature { FOID = "F1", CLASS = "Valve", featureType = type, JSON = "{}", nodeList = Nodes(1, 2, 3, 4.5) };
            DependencyService.Get<IARAppCommunicator>().SendPelritoFeature(feature);

            // Action names are built from Values.PackageName, so the test follows whatever that
            // constant holds.
            var line = Sent($"com.{Values.PackageName}.{action}");
            Assert.Contains($"pkg={KAR}", line);
            Assert.Contains($"\"geometry\":\"{wkt}\"", line);
            // Foid and class go out as lowercase JSON keys, adjacent and in that order, with
            // geometry as WKT.
            Assert.Contains("\"foid\":\"F1\",\"class\":\"Valve\"", line);
        }

        [Fact]
        public void FeatureListLocationAndCloseAreBroadcastToTheArApp()
        {
            var ar = DependencyService.Get<IARAppCommunicator>();
            // Both features go in one broadcast whose data extra is a JSON array; only the first
            // object's start is checked.
            ar.sendPelritoFeatures(new[] { new pelritoFeature { FOID = "A", nodeList = Nodes(0, 0) }, new pelritoFeature { FOID = "B", nodeList = Nodes(5, 6) } });
            // Location keeps its property names, such as Lat, in the JSON.
            ar.SendLocationData(new LocationValues { Lat = 51.5, Long = -0.1 });
            ar.CloseApp();

            Assert.Contains("data=[{\"foid\":\"A\"", Sent($"com.{Values.PackageName}.ADD_MULTIPLE_FEATURES"));
            Assert.Contains("\"Lat\":51.5", Sent($"com.{Values.PackageName}.RECIEVE_LOCATION"));
            Assert.Contains($"pkg={KAR}", Sent($"com.{Values.PackageName}.CLOSE_APP"));
        }

        [Fact]
        public void RecordedFeaturesArriveWithTheirScreenshotOrWithoutOne()
        {
            var values = new ContentValues();
            values.Put("_display_name", "shot1.png");
            // A three-byte image is stored under the screenshot's file name, so a lookup by that
            // name finds it.
            Host.Content.AddFile(Android.Provider.MediaStore.Images.Media.ExternalContentUri, values, new byte[] { 1, 2, 3 });
            ARRecordedFeature got = null;
            MessagingCenter.Subscribe<ARRecordedFeature>(this, "ARRecordedFeature", f => got = f);
            // The point arrives with its JSON fields and the image bytes read for the full
            // screenshot path.
            Host.Broadcast(new Intent("com.DaldaRix.KAR.RECORDED_POINT").PutExtra("data", "{\"foid\":\"F9\",\"geometry\":\"POINT (1 2)\"}").PutExtra("screenShotFileName", "/sdcard/Pictures/K-AR/shot1.png"));
            MessagingCenter.Unsubscribe<ARRecordedFeature>(this, "ARRecordedFeature");

            Assert.Equal("F9", got.Foid);
            Assert.Equal("POINT (1 2)", got.Geometry);
            Assert.Equal(new byte[] { 1, 2, 3 }, got.ARScreenShotContents);

            // The second broadcast runs on API 28 and has no screenshot extra; the feature still
            // arrives, with no image bytes.
            Host.SdkInt = 28;
            MessagingCenter.Subscribe<ARRecordedFeature>(this, "ARRecordedFeature", f => got = f);
            Host.Broadcast(new Intent("com.DaldaRix.KAR.RECORDED_LINE").PutExtra("data", "{\"foid\":\"F10\"}"));
            MessagingCenter.Unsubscribe<ARRecordedFeature>(this, "ARRecordedFeature");
            Assert.Equal("F10", got.Foid);
            Assert.Null(got.ARScreenShotContents);
        }

        [Fact]
        public void BadArDataShowsAToastAndUnmappedActionsAreIgnored()
        {
            var received = 0;
            MessagingCenter.Subscribe<ARRecordedFeature>(this, "ARRecordedFeature", f => received++);
            var receiver = new ARDataBroadcastReceiver(main);
            // An action the receiver does not map must neither publish nor log anything, not even
            // a toast.
            receiver.OnReceive(main, new Intent("com.DaldaRix.KAR.RECORDED_POLYGON").PutExtra("data", "{}"));
            Assert.Empty(Host.Log);
            // Malformed JSON on a mapped action publishes nothing and shows the parse-failure
            // toast instead.
            Host.Broadcast(new Intent("com.DaldaRix.KAR.RECORDED_LINE").PutExtra("data", "{not json"));
            MessagingCenter.Unsubscribe<ARRecordedFeature>(this, "ARRecordedFeature");

            Assert.Equal(0, received);
            Assert.Contains("toast: Unable to parse received K-AR data, check the logs", Host.Log);
        }

        [Fact]
        public void ScannerAppAndItsDataReachTheApp()
        {
            var scanner = DependencyService.Get<IKScannerCommunicator>();
            scanner.OpenScannerApp();
            Assert.False(scanner.ScannerAppInstalled());
            Assert.Empty(Host.Log);
            Host.InstalledPackages.Add(Scanner);
            scanner.OpenScannerApp();
            Assert.True(scanner.ScannerAppInstalled());
            Assert.Contains($"pkg={Scanner}", Sent(Intent.ActionMain));

            var got = new List<string>();
            MessagingCenter.Subscribe<string>(this, GlobalStringDefinitions.ExternalScannerData, s => got.Add(s));
            // Whitespace-only data is dropped; only the non-blank value is forwarded, unchanged.
            Host.Broadcast(new Intent(KScannerAppCommunicatorAndroid.SCANNER_DATA_ACTION).PutExtra("scannerdata", "  "));
            Host.Broadcast(new Intent(KScannerAppCommunicatorAndroid.SCANNER_DATA_ACTION).PutExtra("scannerdata", "ABC-123"));
            MessagingCenter.Unsubscribe<string>(this, GlobalStringDefinitions.ExternalScannerData);
            Assert.Equal(new[] { "ABC-123" }, got);
        }

        [Fact]
        public void BackgroundServiceStartsStopsAndRestarts()
        {
            MessagingCenter.Send(new StartLongRunningTask(), "StartLongRunningTask");
            MessagingCenter.Send(new StartLongRunningTask(), "StartLongRunningTask");
            // Two starts in a row must start the service only once.
            Assert.Single(Host.Log, "service started BackgroundServiceAndroid");
            Assert.True(BackgroundServiceManager.Instance.IsRunning);

            MessagingCenter.Send(new StopLongRunningTask(), "StopLongRunningTask");
            Assert.False(BackgroundServiceManager.Instance.IsRunning);

            MessagingCenter.Send(new StartLongRunningTask(), "StartLongRunningTask");
            // A stop with Restart set leaves it running, and the last log line is a fresh start.
            MessagingCenter.Send(new StopLongRunningTask { Restart = true }, "StopLongRunningTask");
            Assert.True(BackgroundServiceManager.Instance.IsRunning);
            Assert.Equal("service started BackgroundServiceAndroid", Host.Log.Last());
        }

        [Fact]
        public void CloseApplicationCancelsBluetoothThenEndsTheApp()
        {
            // An address is set first so the test can see it cleared.
            BluetoothAndroid.Instance.SetBluetoothDevice("00:11:22:33:44:55");
            DependencyService.Get<ICloseApp>().CloseApplication();
            Assert.Null(BluetoothAndroid.Instance.DeviceAddress);
            // Killed shows the process-ending step ran after the Bluetooth clear.
            Assert.True(Host.Killed);
        }

        /// <summary>
        /// The first node is appended only when the last differs: 1 2, 3 4, 5 6 becomes four
        /// points, while 1 2, 3 4, 1 2 stays at three.
        /// </summary>
        [Theory]
        [InlineData(new double[] { 1, 2, 3, 4, 5, 6 }, "POLYGON ((1 2, 3 4, 5 6, 1 2))")]
        [InlineData(new double[] { 1, 2, 3, 4, 1, 2 }, "POLYGON ((1 2, 3 4, 1 2))")]
        public void PolygonRingIsClosedOnItsFirstNodeOnce(double[] xy, string wkt)
        {
            Assert.Equal(wkt, PELRITOUtils.PTSToStandardPolygonWKT(Nodes(xy)));
            // The extension-method form must give the same text.
            Assert.Equal(wkt, Nodes(xy).PTSToStandardPolygonWKT());
        }
    }
}
