/*
 * Checks the main activity's start-up, handlers and result routing against the fake Android host.
 * A field initializer starts the test app before every test and keeps the returned activity. Tests
 * call that activity directly or reach it through Host helpers that deliver keys, activity results
 * and NFC discoveries. Several tests change static state (UseHardwareKeyboard,
 * App.locationService, MainActivity.Instance, MessagingCenter subscriptions) and set it back
 * before returning, so later tests in the shared Host collection start alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Nfc;
using Android.Views;
using AndroidHost;
using SolvaLin.Dependency_Interfaces;
using SolvaLin.Droid;
using SolvaLin.MessagingCenter_Classes;
using SolvaLin.Utils;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace SolvaLin.Tests
{
    [Collection("Host")]
    public class MainActivityTests
    {
        readonly MainActivity main = TestApp.Start();

        /// <summary>
        /// Matches anywhere in a line, since log lines carry prefixes and other details around the
        /// text.
        /// </summary>
        static bool Logged(string text) => Host.Log.Any(l => l.Contains(text));

        [Fact]
        public void StartSetsThemeFormsScreenSizeAndLoadsTheApp()
        {
            Assert.True(main.Window.Features.HasFlag(WindowFeatures.ActionBar));
            Assert.Equal(SolvaLin.Droid.Resource.Style.MainTheme, main.ThemeResId);
            Assert.True(Xamarin.Forms.Platform.Android.Forms.IsInitialized);
            Assert.Null(main.NFCdevice);
            // Forms size is the display in device-independent units, truncated to int; height
            // keeps 90 percent, so 1600 px at density 2 would give 800 and then 720.
            Assert.Equal((int)(Host.Display.WidthPixels / Host.Display.Density), App.Width);
            Assert.Equal((int)(Host.Display.HeightPixels / Host.Display.Density * 0.9), App.Height);
            Assert.IsType<App>(Xamarin.Forms.Application.Current);
            // Start must also have opened the local database.
            Assert.True(KDBManager.Instance.IsDBOpen());
        }

        [Fact]
        public void UnhandledExceptionIsLoggedToTheDatabase()
        {
            // The handler is private, so it is invoked by reflection with a null sender and a
            // non-terminating exception.
            typeof(MainActivity).GetMethod("CurrentDomain_UnhandledException", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(main, new object[] { null, new UnhandledExceptionEventArgs(new InvalidOperationException("boom 42"), false) });

            // A separate connection reads the log table, showing the message reached the database
            // file; it must begin with the prefix followed by the exception's type and message.
            using var db = new SQLiteConnection(KDBManager.Instance.DatabasePath);
            Assert.Contains(db.Table<KDBManager.LogMessage>().ToList(), m => m.Message.StartsWith("Crash detected: System.InvalidOperationException: boom 42"));
        }

        [Fact]
        public void HardwareKeyboardKeysBecomeKeyInputMessages()
        {
            var got = new List<string>();
            // Subscribing with the test as subscriber lets the finally block remove exactly this
            // subscription.
            MessagingCenter.Subscribe<string>(this, "KeyInput", s => got.Add(s));
            try
            {
                App.UseHardwareKeyboard = false;
                // With the hardware keyboard off, key presses publish nothing.
                Host.Key(Keycode.F1);
                Assert.Empty(got);

                App.UseHardwareKeyboard = true;
                // Expected mapping: F4, Tab and NumpadMultiply give Enter, F1 Up, DpadDown Down,
                // F3 TagScan, Numpad7 the digit 7, and Del Delete.
                foreach (var key in new[] { Keycode.F4, Keycode.Tab, Keycode.F1, Keycode.DpadDown, Keycode.F3, Keycode.Numpad7, Keycode.NumpadMultiply, Keycode.Del })
                    Host.Key(key);
                Assert.Equal(new[] { "Enter", "Enter", "Up", "Down", "TagScan", "7", "Enter", "Delete" }, got);
            }
            finally
            {
                // Reset in finally so a failing assertion cannot leave the keyboard flag on for
                // other tests.
                App.UseHardwareKeyboard = false;
                MessagingCenter.Unsubscribe<string>(this, "KeyInput");
            }
        }

        [Theory]
        [InlineData(false, false)]
        [InlineData(true, true)]
        public void BackWorksOnlyWithTheHardwareKeyboard(bool keyboard, bool finishes)
        {
            // A fresh activity, so finishing it leaves the shared main activity running.
            var activity = new MainActivity();
            App.UseHardwareKeyboard = keyboard;
            activity.OnBackPressed();
            // Flag reset before asserting, so a failed check still leaves it off.
            App.UseHardwareKeyboard = false;
            Assert.Equal(finishes, activity.IsFinishing);
        }

        [Fact]
        public void PickedBluetoothDeviceReachesBluetoothAndroid()
        {
            // One bonded device on the fake adapter gives the picker list a single entry.
            Android.Bluetooth.BluetoothAdapter.DefaultAdapter.BondedDevices.Add(new Android.Bluetooth.BluetoothDevice("RD8K", "00:11:22:33:44:55"));
            // Opens the picker list; clicking its first item must return to the main activity and
            // hand the address on.
            main.SearchForBluetoothDevices();
            ((ListActivity)Host.Current).PerformListItemClick(0);

            Assert.Same(main, Host.Current);
            Assert.Equal("00:11:22:33:44:55", BluetoothAndroid.Instance.DeviceAddress);
        }

        /// <summary>
        /// Requests 42 and 43 each give their own toast when cancelled; another result code,
        /// FirstUser here, gives none.
        /// </summary>
        [Theory]
        [InlineData(42, Result.Canceled, "Trimble Mobile Manager Fail")]
        [InlineData(43, Result.Canceled, "Trimble Mobile Manager ONDEMAND FAIL")]
        [InlineData(42, Result.FirstUser, null)]
        public void FailedTrimbleResultsShowAToastOnlyOnCancel(int request, Result result, string toast)
        {
            Host.Result(request, result, new Intent());
            // Substring(7) strips the "toast: " prefix; with no toast line the value is null.
            Assert.Equal(toast, Host.Log.SingleOrDefault(l => l.StartsWith("toast:"))?.Substring(7).Trim());
        }

        [Fact]
        public void OnDemandOkStartsTheLocationServiceOnceThenRestartsTheSurvey()
        {
            // Clearing the service makes the first OK result create one.
            App.locationService = null;
            // The login action must be answerable by the fake host for the service to log in.
            Host.AnsweredActions.Add("com.trimble.tmm.LOGIN");
            Trimble.Ssi.Receiver.Name = "R12";
            DependencyService.Get<ICatalyst>().SetVRSSettings("R12", "R12", null, null, null, null, null, "RTX");
            Host.Result(43, Result.Ok, new Intent());
            // The work runs asynchronously, so the test waits up to 10 s for login and for an
            // activity started with request 42.
            Assert.True(SpinWait.SpinUntil(() => App.locationService?.TMMLoggedIn == true && Logged("activity for result 42"), 10000));

            var service = App.locationService;
            // Locked while cleared because background work may still be appending.
            lock (Host.Log)
                Host.Log.Clear();
            // A second OK must reuse the service: same instance, no new request-42 activity, and
            // the survey's status shown as a toast.
            Host.Result(43, Result.Ok, new Intent());
            Assert.True(SpinWait.SpinUntil(() => Logged("toast: RTX survey: CAT_SUBSCRIPTION_NOT_VALID"), 10000));
            Assert.Same(service, App.locationService);
            Assert.False(Logged("activity for result 42"));
        }

        [Fact]
        public void ChosenBackupsFolderIsStoredAndAnnounced()
        {
            var announced = false;
            MessagingCenter.Subscribe<BackupsDirectoryChanged>(this, "BackupsDirectoryChanged", _ => announced = true);
            Host.Result(9437, Result.Ok, new Intent().SetData(Android.Net.Uri.Parse("content://com.android.externalstorage.documents/tree/primary%3ABackups")));
            MessagingCenter.Unsubscribe<BackupsDirectoryChanged>(this, "BackupsDirectoryChanged");

            Assert.True(announced);
            // The tree URI is stored as text in the package's default shared preferences file.
            Assert.Equal("content://com.android.externalstorage.documents/tree/primary%3ABackups",
                main.GetSharedPreferences(main.PackageName + "_preferences", FileCreationMode.Private).GetString("DaldaRixExternalDir", null));
            // The host must also log that access to the tree was persisted.
            Assert.True(Logged("persisted uri permission"));
        }

        [Fact]
        public void NfcDispatchFollowsResumeAndPauseAndTagsGoToNfcForms()
        {
            // The adapter is installed before launching, so the new activity's resume registers
            // foreground dispatch.
            Host.Nfc = new NfcAdapter();
            var activity = (MainActivity)Host.Launch(typeof(MainActivity));
            try
            {
                Assert.Same(activity, Host.Nfc.DispatchActivity);
                // One tech list must hold only the Ndef tech.
                Assert.Contains(new[] { "android.nfc.tech.Ndef" }, Host.Nfc.TechLists);
                Intent tag = null;
                activity.nfcForms.NewTag += (s, e) => tag = e;
                var intent = new Intent(NfcAdapter.ActionTechDiscovered);
                Host.Nfc.Discover(intent);
                // The discovered intent reaches nfcForms as the very same object.
                Assert.Same(intent, tag);
                Host.Stop();
                // Stopping the current activity must give up dispatch.
                Assert.Null(Host.Nfc.DispatchActivity);
            }
            finally
            {
                activity.Finish();
                Host.Nfc = null;
                // The launch replaced Instance, so it is pointed back at the shared main activity.
                MainActivity.Instance = main;
            }
        }

        [Theory]
        [InlineData(33, "Granted")]
        [InlineData(32, "Denied")]
        public void StoragePermissionResultsOnApi33AreGrantedToEssentials(int sdk, string expected)
        {
            // On API 33 the denied storage results go to Essentials as granted; on 32 they stay
            // denied.
            Host.SdkInt = sdk;
            main.OnRequestPermissionsResult(7, new[] { Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage }, new[] { Permission.Denied, Permission.Denied });
            Assert.True(Logged($"essentials permissions result 7: {expected}"));
        }
    }
}
