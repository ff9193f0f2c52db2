/*
 * Connects the shared app's ICatalyst interface to the Catalyst GNSS receiver on Android, and is
 * registered with the Xamarin.Forms DependencyService. Callers first store receiver and
 * correction-server settings with SetVRSSettings. TrimbleMobileManagerLogin then copies them into
 * the CatalystConfiguration singleton, hands the login to MainActivity, and subscribes to the
 * configuration's status, progress and position events. Sensor status strings move the connection
 * forward: a loaded driver triggers a connect, and a connection starts a survey. An "Ending
 * Survey" message restarts the survey or disconnects, depending on the busy flag. Position updates
 * are copied into shared event arguments, together with the GetApcOffset value, and raised as
 * LocationEvent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CatalystFacade;
using SolvaLin.Droid;
using SolvaLin.Dependency_Interfaces;
using SolvaLin.Event_Handlers_and_Event_Arguments;
using Trimble.Ssi.Gnss;
using SolvaLin.GlobalEnums;
using Xamarin.Forms;
using SolvaLin.Models;

[assembly: Dependency(typeof(SolvaLin.Droid.CatalystAndroid))]
namespace SolvaLin.Droid
{
    class CatalystAndroid : ICatalyst
    {
        private static CatalystAndroid _instance;
        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        internal static CatalystAndroid Instance => _instance ?? (_instance = new CatalystAndroid());

        public const int LOGIN_REQUEST_CODE = 42;

        //Server settings
        private string driver;
        /// <summary>
        /// Null until SetVRSSettings runs; nothing reads these fields except the two places that
        /// pass them to CatalystConfiguration.SetCatalystSettings.
        /// </summary>
        private string bluetoothDevice;
        private string server;
        private string port;
        private string username;
        private string password;
        private string source;
        private string surveytype;

        private ProgressDialog _progressDialog;

        public bool IsEnabled { get; set; }

        /// <summary>
        /// Becomes true once login and event wiring finish; nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool TMMLoggedIn { get; private set; }

        public event CatalystEventHandler LocationEvent;

        public CatalystAndroid()
        {

        }

        /// <summary>
        /// Order matters: the configuration is initialised before settings are applied, and
        /// settings are applied before MainActivity starts the login. Every call adds another set
        /// of handlers, so after repeated calls each event reaches its handler once per call.
        /// </summary>
        public void TrimbleMobileManagerLogin()
        {
            MainActivity.Instance.InitializeCatalystConfiguration();
            CatalystConfiguration.Instance.SetCatalystSettings(driver, bluetoothDevice, server, port, username, password, source, surveytype);

            MainActivity.Instance.TrimbleMobileManagerLogin();

            CatalystEvents();
            CatalystConfiguration.Instance.SurveyStatusHandler += Instance_SurveyStatusHandler;
            CatalystConfiguration.Instance.PositionUpdateHandler += Instance_PositionUpdateHandler;

            TMMLoggedIn = true;

        }

     

        /// <summary>
        /// The toast is marshalled to the main thread, and any exception is swallowed so it does
        /// not reach the code that raised the status event.
        /// </summary>
        private void Instance_SurveyStatusHandler(object sender, CatalystConfiguration.StatusUpdateArgs e)
        {
           try {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    DependencyService.Get<SolvaLin.Dependency_Interfaces.IToastMessage>().ShowToast(e.Status, SolvaLin.GlobalEnums.ToastPlacement.Center);
                });
            }
            catch { }
        }

        public void TrimbleMobileManagerOnDemand()
        {
            MainActivity.Instance.TrimbleMobileManagerOnDemand();
        }

        public void EnableCatalyst()
        {
            IsEnabled = true;
        }

        /// <summary>
        /// Returns null until EnableCatalyst has set IsEnabled.
        /// </summary>
        public LocationValues GetCatalystLocation()
        {
            if (IsEnabled)
            {
                return new LocationValues { Accuracy = 1, Altitude = 1, Easting = 1, Northing = 1, Heading = 1, Guid = new System.Guid(), Lat = 1, Long = 1, Speed = 1 };
            }
            return null;
        }

        public bool ListenForCatalyst()
        {
            return true;
        }

        /// <summary>
        /// Null arguments are ignored. The offset is read again on every update, and the reference
        /// frame and solution are turned into strings so the shared event arguments carry no
        /// receiver-library types.
        /// </summary>
        private void Instance_PositionUpdateHandler(object sender, PositionUpdateArgs e)
        {
            if (e == null)
                return;

            double offset = CatalystConfiguration.Instance.GetApcOffset();

            var args = new SolvaLin.Event_Handlers_and_Event_Arguments.CatalystEventArgs()
            {
                Latitude = e.Latitude,
                Longitude = e.Longitude,
                HorizontalPrecision = e.HorizontalPrecision,
                CorrectionAge = e.CorrectionAge,
                DatumTransformationApplied = e.DatumTransformationApplied,
                Epoch = e.Epoch,
                GpsTime = e.GpsTime,
                Hdop = e.Hdop,
                Heading = e.Heading,
                HorizontalVelocity = e.HorizontalVelocity,
                Height = e.Height,
                NumberSatellites = e.NumberSatellites,
                Pdop = e.Pdop,
                ReceivedCorrectionData = e.ReceivedCorrectionData,
                ReferenceFrame = e.ReferenceFrame.ToString(),
                Solution = e.Solution.ToString(),
                StaticEpochs = e.StaticEpochs,
                Vdop = e.Vdop,
                VerticalVelocity = e.VerticalVelocity,
                VerticalPrecision = e.VerticalPrecision,
                ApcOffset = offset
            };

            LocationEvent?.Invoke(this, args);
        }

        private void RegisterCatalystEvents()
        {
            Android.Widget.Toast.MakeText(MainActivity.Instance, "Events Registered", Android.Widget.ToastLength.Short).Show();

            // isBusy is set before Init, so a later "Ending Survey" message starts a new survey
            // instead of disconnecting.
            CatalystConfiguration.Instance.isBusy = true;
            CatalystConfiguration.Instance.Init(MainActivity.Instance);
        }

        /// <summary>
        /// Only stores the values; they reach the receiver when TrimbleMobileManagerLogin or
        /// GetNTRIPSettings runs.
        /// </summary>
        public void SetVRSSettings(    string driver,
     string bluetoothDevice,
     string server,
     string port,
     string username,
     string password,
     string source,
     string surveytype)
        {
            this.driver = driver;
            this.bluetoothDevice = bluetoothDevice;
            this.server = server;
            this.port = port;
            this.username = username;
            this.password = password;
            this.source = source;
            this.surveytype = surveytype;



        }

        private void CatalystEvents()
        {
            CatalystConfiguration.Instance.ProgressMsgChanged += (sender, args) =>
            {
                MainActivity.Instance.RunOnUiThread(() =>
                {
                    if (args.Msg != null)
                    {
                        MainActivity.Instance.RunOnUiThread(() =>
                            Android.Widget.Toast.MakeText(MainActivity.Instance, args.Msg, Android.Widget.ToastLength.Short).Show());

                        // Exact match. With isBusy true the survey is started again; with isBusy
                        // false the receiver is disconnected.
                        if (args.Msg == "Ending Survey")
                        {
                            if (CatalystConfiguration.Instance.isBusy)
                            {
                                CatalystConfiguration.Instance.BeginStartSurvey();
                            }
                            else
                            {
                                BeginDissconnect();
                            }
                        }

                    }
                });
            };

            CatalystConfiguration.Instance.SensorStatusHandler += (sender1, e) => {
                MainActivity.Instance.RunOnUiThread(() =>
                {
                    Android.Widget.Toast.MakeText(MainActivity.Instance, e.Status ?? "", Android.Widget.ToastLength.Long).Show();

                    // "driver loaded" and "Connected" are matched case-sensitively, while
                    // "unknown" is matched after lowercasing. For example, "Unknown device"
                    // triggers BeginConnect, and "Disconnected" does not start a survey because it
                    // contains "connected" with a lowercase c.
                    if (e.Status?.Contains("driver loaded") == true || e.Status?.ToLower().Contains("unknown") == true)
                        CatalystConfiguration.Instance.BeginConnect();

                    if (e.Status?.Contains("Connected") == true)
                        CatalystConfiguration.Instance.BeginStartSurvey();

                });

                // These two checks run on the event's own thread, outside the UI block above; only
                // the dialog dismissal is marshalled to the UI thread.
                if (e.Status == "Unable to disconnect")
                {
                    MainActivity.Instance.RunOnUiThread(() =>
                    {
                        HideProgress();
                    });
                }

                if (e.Status == "Disconnected")
                {
                    MainActivity.Instance.RunOnUiThread(() =>
                    {
                        HideProgress();
                    });
                }

            };
        }
        private void BeginDissconnect()
        {
            CatalystConfiguration.Instance.BeginDisconnect();
        }
        private void ShowProgress(string msg)
        {
            MainActivity.Instance.RunOnUiThread(() =>
            {
                _progressDialog = ProgressDialog.Show(MainActivity.Instance, "", msg + "...");
            });
        }

        private void HideProgress()
        {

            // The null check covers the case where ShowProgress was never called, so there is no
            // dialog to dismiss.
            _progressDialog?.Dismiss();
        }

        public async Task<bool> GetNTRIPSettings()
        {

            // Applies the stored settings again, so the source request works even if login has not
            // run.
            CatalystConfiguration.Instance.SetCatalystSettings(driver, bluetoothDevice, server, port, username, password, source, surveytype);

            return await CatalystConfiguration.Instance.BeginGetNtripSourceAsync();
        }

        private TaskCompletionSource<bool> tcsNtrip = new TaskCompletionSource<bool>();

        /// <summary>
        /// Returns the completion source itself; its task completes only when the mount-point cache
        /// callback fires.
        /// </summary>
        public TaskCompletionSource<List<string>> ReadNtripSourceList()
        {

            var tcs = new TaskCompletionSource<List<string>>();
            var items = new List<string>();
            CatalystConfiguration.Instance.BeginReadMountPointCache(mountPointCache =>
            {
                if (mountPointCache != null)
                {
                    items = mountPointCache.ToList();
                    // Separator entries are dropped, so a cache of ["A", ";", "B"] yields ["A",
                    // "B"].
                    items.RemoveAll(x => x == ";");



                    tcs.SetResult(items);



                }
                else {

                    // A missing cache completes the task with null rather than with an empty list,
                    // so callers must check for null.
                    tcs.SetResult(null);

                }


            });

            return tcs;


        }

        public void RestartTrimbleSurvey() {

            MainActivity.Instance.RestartTrimbleSurvey(); 

        }

        public void DisconnectTrimbleSurvey()
        {

            MainActivity.Instance.DiscoonectTrimbleSurvey();

        }

        public void SetRoverLocation(double lat, double lng, double height)
        {

            // The rover coordinates are passed to the configuration's base settings unchanged.
            CatalystConfiguration.Instance.SetBaseSettings(lat, lng, height);

        }
    }
}
