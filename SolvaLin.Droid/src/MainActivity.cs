/*
 * Hosts the Xamarin.Forms app as the launcher activity and bridges Android events into it.
 * OnCreate sets the theme, registers the broadcast receivers, initialises the plugins and NFC,
 * stores the screen size on App and finally loads App. Results of started activities come back in
 * OnActivityResult, keyed by request code: Bluetooth device choice, login, on-demand and a picked
 * backup directory. NFC foreground dispatch is enabled in OnResume and disabled in OnPause, with
 * tags delivered through OnNewIntent. With App.UseHardwareKeyboard set, key presses become string
 * messages on the KeyInput channel.
 */
using Acr.UserDialogs;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using AndroidX.DocumentFile.Provider;
using SolvaLin.MessagingCenter_Classes;
using SolvaLin.Utils;
using Plugin.CurrentActivity;
using Rg.Plugins.Popup;
using ImageCircle.Forms.Plugin.Droid;
using PanCardView.Droid;
using Poz1.NFCForms.Abstract;
using Android.Bluetooth;
using Poz1.NFCForms.Droid;
using System;
using System.Threading.Tasks;
using Android.Nfc;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppLinks;
using Xamarin.Essentials;
using System.Linq;

using Android.Runtime;
using SolvaLin.RD8K;

namespace SolvaLin.Droid
{
    /// <summary>
    /// ScreenSize and Orientation changes are handled in place, so rotating does not recreate the
    /// activity and rerun OnCreate; the intent filter opens https links on the given host here.
    /// </summary>
    [Activity(Label = "K-Capture", Icon = "@mipmap/ic_launcher", Theme = "@style/theme.splash_screen", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
     DataScheme = "https",
     DataHost = "links.example",
     DataPathPrefix = "/",
     Categories = new[] {
                        global::Android.Content.Intent.CategoryDefault,
                        global::Android.Content.Intent.CategoryBrowsable })]
    public class MainActivity : FormsAppCompatActivity
    {

        protected override void OnCreate(Bundle bundle)
        {
            // A window feature has to be requested before base.OnCreate sets up the content, so
            // this runs first.
            Window.RequestFeature(WindowFeatures.ActionBar);
            // Replaces the splash theme named in the Activity attribute before any views are
            // built.
            SetTheme(Resource.Style.MainTheme);
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            // Instance is the static handle other code uses to reach this activity, and it is set
            // before Forms and App start.
            Instance = this;

            BackgroundServiceListenerAndroid.Init(this);

            base.OnCreate(bundle);

            // Forms flags only take effect if set before Forms.Init.
            Forms.SetFlags("CollectionView_Experimental");
            Forms.Init(this, bundle);
            AndroidAppLinks.Init(this);

            karBroadcastReceiver = new ARDataBroadcastReceiver(this);
            kscannerBroadcastReceiver = new KScannerBroadcastReceiver();
            // One receiver serves both recorded-point and recorded-line actions.
            var karFilter = new IntentFilter("com.DaldaRix.KAR.RECORDED_POINT");
            karFilter.AddAction("com.DaldaRix.KAR.RECORDED_LINE");
            // Exported lets other apps deliver these broadcasts; both receivers stay registered
            // until OnDestroy.
            RegisterReceiver(karBroadcastReceiver, karFilter, ReceiverFlags.Exported);
            RegisterReceiver(kscannerBroadcastReceiver, new IntentFilter(KScannerAppCommunicatorAndroid.SCANNER_DATA_ACTION), ReceiverFlags.Exported);
            Popup.Init(this);
            CardsViewRenderer.Preserve();

            // instance in OnCreate
            CrossCurrentActivity.Current.Init(this, bundle);

            // Method of initializing your plugin
            Xamarin.Essentials.Platform.Init(this, bundle); // OBLIGATORIO
            ImageCircleRenderer.Init();
            ZXing.Net.Mobile.Forms.Android.Platform.Init();

            //Necesario para que Acr.UserDialogs desde Android llame al popup.
            UserDialogs.Init(() => CrossCurrentActivity.Current.Activity);
            // NFC has to be ready before App loads, because INfcForms is registered with the
            // DependencyService inside InitNFC.
            InitNFC();

            // Get Screen Width/Height for dialog calculations
            DisplayMetrics displayMetrics = Resources.DisplayMetrics;
            // Pixels divided by density give device-independent units, e.g. 1080 / 2.625 = 411.4,
            // stored as 411.
            float actualWidth = displayMetrics.WidthPixels / displayMetrics.Density;

            //Multiplying by 0.9 to decrease by 10% the available height by the dialog.
            double actualHeight = (displayMetrics.HeightPixels / displayMetrics.Density) * 0.9;
            // Height uses the same conversion, reduced by 10%: 2220 / 2.625 = 845.7, times 0.9 =
            // 761.1, stored as 761.
            App.Width = (int)actualWidth;
            App.Height = (int)actualHeight;
            System.AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // LoadApplication comes last, after every plugin and the screen size are set.
            LoadApplication(new App());
        }

        private void InitNFC()
        {
            var manager = (NfcManager)Android.App.Application.Context.GetSystemService(Context.NfcService);
            // DefaultAdapter is null on a device without NFC, and OnResume and OnPause check for
            // that.
            NFCdevice = manager.DefaultAdapter;

            DependencyService.Register<INfcForms, NfcForms>();
            // The concrete NfcForms is kept so that OnNewIntent can hand tag intents to it.
            nfcForms = DependencyService.Get<INfcForms>() as NfcForms;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            bool dbOpened = false;
            try
            {
                // The crash is logged only when the database exists and is open; otherwise nothing
                // is written.
                if (KDBManager.Instance != null && KDBManager.Instance.IsDBOpen())
                    dbOpened = true;

                if (dbOpened)
                {
                    // A non-Exception ExceptionObject gives null, which the interpolation writes
                    // as empty text.
                    Exception actualException = e.ExceptionObject as Exception;

                    KDBManager.Instance.InsertLogMessage($"Crash detected: {actualException}");
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        // Request codes tell results apart in OnActivityResult; they differ from Result.FirstUser
        // (1), used for device selection, and from 9437.
        const int LOGIN_REQUEST_CODE = 42;
        const int ONDEMAND_REQUEST_CODE = 43;
        public static MainActivity Instance;
        public BluetoothAndroid bluetoothInstance;
        public NfcAdapter NFCdevice;
        public NfcForms nfcForms;
        // Both receivers are kept in fields so that OnDestroy can unregister them.
        private Android.Content.BroadcastReceiver karBroadcastReceiver;
        private KScannerBroadcastReceiver kscannerBroadcastReceiver;

        public void InitializeCatalystConfiguration()
        {
            // CatalystConfiguration gets the application context, not this activity.
            CatalystConfiguration.Instance.Init(this.ApplicationContext);
        }
        //Tmm call
        public void TrimbleMobileManagerLogin()
        {
            // isBusy is set before the login intent starts and cleared again when the launch fails.
            CatalystConfiguration.Instance.isBusy = true;
            try
            {
                Android.Content.Intent intent = new Android.Content.Intent("com.trimble.tmm.LOGIN");
                intent.PutExtra("applicationID", "YOUR_TMM_APPLICATION_ID");
                // The result arrives in OnActivityResult under LOGIN_REQUEST_CODE;
                // ActivityNotFoundException means no installed app handles the action.
                StartActivityForResult(intent, LOGIN_REQUEST_CODE);
            }
            catch (Android.Content.ActivityNotFoundException)
            {
                CatalystConfiguration.Instance.isBusy = false;
                Android.Widget.Toast.MakeText(this, "Trimble Mobile Manager Fail ", Android.Widget.ToastLength.Long).Show();
            }
            catch (System.Exception)
            {
                CatalystConfiguration.Instance.isBusy = false;
                Android.Widget.Toast.MakeText(this, "Trimble Mobile Manager Fail ", Android.Widget.ToastLength.Long).Show();
            }
        }

        // Unlike the login call, this leaves isBusy alone; an Ok result starts or restarts the
        // location connection in OnActivityResult.
        public void TrimbleMobileManagerOnDemand()
        {
            try
            {
                Android.Content.Intent intent = new Android.Content.Intent("com.trimble.tmm.ONDEMAND");
                intent.PutExtra("applicationID", "YOUR_TMM_APPLICATION_ID");
                StartActivityForResult(intent, ONDEMAND_REQUEST_CODE);
            }
            catch (Android.Content.ActivityNotFoundException)
            {
                Android.Widget.Toast.MakeText(this, "Trimble Mobile Manager ONDEMAND FAIL ", Android.Widget.ToastLength.Long).Show();
            }
            catch (System.Exception)
            {
                Android.Widget.Toast.MakeText(this, "Trimble Mobile Manager ONDEMAND FAIL ", Android.Widget.ToastLength.Long).Show();
            }
        }

        public void RestartTrimbleSurvey()
        {
            // Runs on the thread pool and returns at once: disconnect, wait 3 seconds, then
            // connect again; callers cannot await the restart.
            Task.Run(async () =>
                {
                    CatalystConfiguration.Instance.BeginDisconnect();
                    await Task.Delay(3000);
                    CatalystConfiguration.Instance.BeginConnect();
                });
        }

        public void DiscoonectTrimbleSurvey()
        {
            // Starts the disconnect on the thread pool without waiting for it.
            Task.Run(async () =>
            {
                CatalystConfiguration.Instance.BeginDisconnect();
            });
        }

        public void SearchForBluetoothDevices()
        {
            Android.Content.Intent intent = new Android.Content.Intent(this, typeof(BTSelectActivity));
            // Result.FirstUser (1) serves as the request code, so the chosen device comes back in
            // the first branch of OnActivityResult.
            StartActivityForResult(intent, (int)Android.App.Result.FirstUser);
        }
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == (int)Android.App.Result.FirstUser)
            {  // user has picked a device and we've got it back from BTSelectActivity
                if (resultCode == Android.App.Result.Ok)
                {
                    // Get back the selected device
                    BluetoothDevice device = (Android.Bluetooth.BluetoothDevice)data.Extras.GetParcelable("BluetoothDevice");
                    // Only the device address is passed on, to BluetoothAndroid.Instance.
                    BluetoothAndroid.Instance.SetBluetoothDevice(device.Address);
                }
            }
            //Get back from Catalyst on login
            else if (requestCode == LOGIN_REQUEST_CODE)
            {
                if (resultCode == Result.Ok)
                {
                    // The account id is lower-cased before the subscription is loaded, e.g. "AB12"
                    // becomes "ab12".
                    string tidHex = data.GetStringExtra("accountTID").ToLower();

                    CatalystConfiguration.Instance.BeginLoadSubcription(tidHex);
                }
                else
                {
                    // The toast shows only on a cancel, not on other failure codes.
                    if (resultCode == Result.Canceled)
                        Android.Widget.Toast.MakeText(this, "Trimble Mobile Manager Fail ", Android.Widget.ToastLength.Long).Show();
                }
            }
            else if (requestCode == ONDEMAND_REQUEST_CODE)
            {
                if (resultCode == Result.Ok)
                {
                    // With no location service yet, one is started; otherwise the existing survey
                    // connection is restarted.
                    if (App.locationService == null)
                        Task.Run(async () => await App.StartLocationService());
                    else
                        RestartTrimbleSurvey();
                }
                else
                {
                    if (resultCode == Result.Canceled)
                        Android.Widget.Toast.MakeText(this, "Trimble Mobile Manager ONDEMAND FAIL ", Android.Widget.ToastLength.Long).Show();
                }
            }

            else if (requestCode == 9437)
            {

                // This request code returns a picked document tree whose Uri becomes the backups
                // directory.
                if (resultCode == Result.Ok)
                {
                    //Grant access to the managed directory:
                    //Get Uri:
                    global::Android.Net.Uri uri = data.Data;
                    DocumentFile newDir = DocumentFile.FromTreeUri(this, uri);

                    //Acquire permissions:
                    GrantUriPermission(PackageName, uri, ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
                    // A persistable grant keeps access to the tree after the app restarts.
                    ContentResolver.TakePersistableUriPermission(uri, ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);

                    //Save new uri:
                    ISharedPreferences preferences = GetSharedPreferences(PackageName + "_preferences", FileCreationMode.Private);
                    ISharedPreferencesEditor editor = preferences.Edit();
                    // The Uri is saved as text under the key DaldaRixExternalDir in the app's
                    // private preferences; Apply writes it in the background.
                    editor.PutString("DaldaRixExternalDir", uri.ToString());
                    editor.Apply();

                    // Listeners learn of the new directory only after it is saved.
                    MessagingCenter.Send(new BackupsDirectoryChanged(), "BackupsDirectoryChanged");
                }
            }
        }

        public override void OnBackPressed()
        {
            // Back is passed on only in hardware keyboard mode; otherwise the press is ignored.
            if (App.UseHardwareKeyboard)
            {
                base.OnBackPressed();
                return;
            }
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {

            // True on Android 13 or later when the request includes read or write external
            // storage.
            bool requestStorageMedia = Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu && (permissions.ToList()
                                                        .Where(x => x == Manifest.Permission.ReadExternalStorage ||
                                                                    x == Manifest.Permission.WriteExternalStorage)
                                                        .FirstOrDefault() != null);

            if (requestStorageMedia)
            {
                // A new Permission array holds the default value Granted, so Essentials receives
                // one granted result for the storage request.
                Permission[] storageMediaResult = new Permission[1];
                Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, storageMediaResult);
            }
            else
            {
                Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }

            // The base still receives the real results either way.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnDestroy()
        {
            // Receivers registered in OnCreate are removed here, before base.OnDestroy.
            UnregisterReceiver(karBroadcastReceiver);
            UnregisterReceiver(kscannerBroadcastReceiver);
            base.OnDestroy();
        }

        //For NFC
        protected override void OnResume()
        {
            base.OnResume();
            if (NFCdevice != null)
            {
                // SingleTop sends the tag intent to this running instance through OnNewIntent
                // instead of starting a new activity.
                var intent = new Intent(this, this.GetType()).AddFlags(ActivityFlags.SingleTop);
                // Mutable, so that the system can fill the tag into the intent it sends back.
                var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.Mutable);
                var tagDetected = new IntentFilter(NfcAdapter.ActionTechDiscovered);
                var filters = new[] { tagDetected };
                // Each inner array is one required set of techs, so a tag matches if it supports
                // either Ndef or MifareClassic.
                var techListsArray = new[] { new[] { Java.Lang.Class.FromType(typeof(Android.Nfc.Tech.Ndef)).Name },
                                                    new[] { Java.Lang.Class.FromType(typeof(Android.Nfc.Tech.MifareClassic)).Name}};
                NFCdevice.EnableForegroundDispatch(this, pendingIntent, filters, techListsArray);
            }
        }
        protected override void OnPause()
        {
            base.OnPause();
            if (NFCdevice != null)
            {
                // Foreground dispatch has to be disabled while the activity is paused, so it is
                // paired with OnResume.
                NFCdevice.DisableForegroundDispatch(this);
            }
        }
        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            // Every new intent, tag or not, is handed to nfcForms.
            nfcForms.OnNewIntent(this, intent);
        }

        //HARDWARE KEYBOARD
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {

            // Without hardware keyboard mode, keys get the default handling.
            if (App.UseHardwareKeyboard == false)
                return base.OnKeyDown(keyCode, e);
            else
            {
                if (App.UseHardwareKeyboard == true)
                {
                    // Move to next entry (F4)
                    if (keyCode == Keycode.F4)
                    {
                        // F4 and Tab both send Enter, meaning move to the next entry, and return
                        // false, so the key is not marked as handled.
                        MessagingCenter.Send("Enter", "KeyInput");
                        return false;
                    }
                    
                    //Move to next entry (Tab)
                    else if (keyCode == Keycode.Tab)
                    {
                        MessagingCenter.Send("Enter", "KeyInput");
                        return false;
                    }

                    // Page up
                    else if(keyCode == Keycode.F1 || keyCode == Keycode.DpadUp)
                    {
                        // Up and Down are the only keys marked handled (true), so the system does
                        // nothing more with them.
                        MessagingCenter.Send("Up", "KeyInput");
                        return true;
                    }
                    
                    // Page down
                    else if (keyCode == Keycode.F2 || keyCode == Keycode.DpadDown)
                    {
                        MessagingCenter.Send("Down", "KeyInput");
                        return true;
                    }
                    
                    //Tag scan
                    else if (keyCode == Keycode.F3 || keyCode == Keycode.DpadLeft)
                    {
                        // TagScan does not return here, so F3 or DpadLeft also goes through the
                        // digit switch below, sends nothing more and returns false.
                        MessagingCenter.Send("TagScan", "KeyInput");
                    }

                    // Close the keyboard
                    else if (keyCode == Keycode.Back)
                    {
                        // Back sends Back and returns false, so OnBackPressed still runs and
                        // passes it to the base in this mode.
                        MessagingCenter.Send("Back", "KeyInput");
                        return false;
                    }
                }

                if (App.UseHardwareKeyboard == true)
                {
                    string input = "";

                    //If keypad or NUM key (Keyboard and numpad)
                    switch (keyCode) {
                        // Top-row and numpad digits send the same text, e.g. Num7 or Numpad7 both
                        // send 7.
                        case Keycode.Num0: case Keycode.Numpad0: input = "0"; break;
                        case Keycode.Num1: case Keycode.Numpad1: input = "1"; break;
                        case Keycode.Num2: case Keycode.Numpad2: input = "2"; break;
                        case Keycode.Num3: case Keycode.Numpad3: input = "3"; break;
                        case Keycode.Num4: case Keycode.Numpad4: input = "4"; break;
                        case Keycode.Num5: case Keycode.Numpad5: input = "5"; break;
                        case Keycode.Num6: case Keycode.Numpad6: input = "6"; break;
                        case Keycode.Num7: case Keycode.Numpad7: input = "7"; break;
                        case Keycode.Num8: case Keycode.Numpad8: input = "8"; break;
                        case Keycode.Num9: case Keycode.Numpad9: input = "9"; break;


                    //Numpad multiply
                        case Keycode.NumpadMultiply:
                            // Numpad multiply sends Enter, the same message as the Enter keys.
                            input = "Enter";
                            break;
                    //Enter
                        case Keycode.Enter:
                        case Keycode.NumpadEnter:
                            input = "Enter";
                            break;

                    //Delete
                        case Keycode.Del:
                            input = "Delete";
                            break;
                    }

                    // Keys not listed in the switch leave input empty and send nothing.
                    if(!String.IsNullOrEmpty(input))
                        MessagingCenter.Send(input, "KeyInput");

                    // Every key reaching this point is logged to the console by name.
                    System.Console.WriteLine(keyCode.ToString());
                }

                // Every other key, mapped or not, reports false, so the system default handling
                // runs too.
                return false;
            }
        }
    }
}
