/*
 * Forwards the app's steps to a CatalystFacadeWithBaseAndRover and turns each DriverReturnCode
 * into a status string. Init must run first, because every facade call dereferences _facade. The
 * settings setters only store values that the Begin… methods read later. The usual order is Init,
 * SetCatalystSettings (and SetBaseSettings for a base survey), BeginLoadSubcription, BeginConnect,
 * BeginStartSurvey, then BeginDisconnect. BeginGetNtripSourceAsync fills the mount-point cache
 * that BeginReadMountPointCache hands back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using CatalystFacade;

namespace SolvaLin.Droid
{
    /// <summary>
    /// The app's single connection to the Catalyst receiver: its settings, subscription, connection, surveys and the
    /// NTRIP caster's mount points. Results are reported through the events below.
    /// </summary>
    public class CatalystConfiguration
    {
        // The application GUID Trimble issues to the app for Catalyst.
        const string APP_GUID = "YOUR_CATALYST_APPLICATION_GUID";

        private static CatalystConfiguration _instance;
        /// <summary>
        /// Created on first access and shared for the rest of the process.
        /// </summary>
        public static CatalystConfiguration Instance => _instance ?? (_instance = new CatalystConfiguration());

        /// <summary>
        /// The shown code only ever writes false here, once a subscription load returns.
        /// </summary>
        public bool isBusy;

        private CatalystFacadeWithBaseAndRover _facade;
        /// <summary>
        /// All eight are set together by SetCatalystSettings. Port is parsed on every use, so a
        /// non-numeric port throws in a VRS start and yields false in the NTRIP lookup.
        /// </summary>
        private string driver, bluetoothDevice, server, port, username, password, source, surveytype;
        private double baseLat, baseLng, baseHeight;
        /// <summary>
        /// Null until a lookup succeeds, and reset to null when each lookup starts.
        /// </summary>
        private List<string> mountPoints;

        public class ProgressMsgArgs : EventArgs
        {
            public string Msg { get; set; }
        }

        public class StatusUpdateArgs : EventArgs
        {
            public string Status { get; set; }
        }

        public event EventHandler<ProgressMsgArgs> ProgressMsgChanged;
        public event EventHandler<StatusUpdateArgs> SensorStatusHandler;
        public event EventHandler<StatusUpdateArgs> SurveyStatusHandler;
        public event EventHandler<PositionUpdateArgs> PositionUpdateHandler;

        /// <summary>
        /// Only the first call creates the facade and hooks PositionUpdate, so later calls with
        /// another context change nothing. Positions are re-raised with this object as sender.
        /// </summary>
        public void Init(Context context)
        {
            if (_facade == null)
            {
                _facade = new CatalystFacadeWithBaseAndRover(APP_GUID, context);
                _facade.PositionUpdate += (sender, e) => PositionUpdateHandler?.Invoke(this, e);
            }
        }

        public void SetCatalystSettings(string driver, string bluetoothDevice, string server, string port, string username, string password, string source, string surveytype)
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

        public void SetBaseSettings(double lat, double lng, double height)
        {
            baseLat = lat;
            baseLng = lng;
            baseHeight = height;
        }

        public double GetApcOffset() => _facade.GetApcOffset();

        public void BeginLoadSubcription(string tid)
        {
            // "driver loaded" is reported only on CAT_OK, while the survey status reports either
            // outcome with its code.
            var status = _facade.LoadSubscription(tid);
            isBusy = false;
            if (status == DriverReturnCode.CAT_OK)
                SensorStatus("driver loaded");
            SurveyStatus(status == DriverReturnCode.CAT_OK ? "Subscription loaded" : $"Subscription not loaded: {status}");
        }

        public void BeginConnect()
        {
            var status = _facade.Connect(bluetoothDevice);
            SensorStatus(status == DriverReturnCode.CAT_OK ? "Connected" : $"Unable to connect: {status}");
        }

        /// <summary>
        /// Starts the survey the settings name: VRS over NTRIP, the internal radio base or rover, otherwise RTX.
        /// </summary>
        public void BeginStartSurvey()
        {
            DriverReturnCode status;
            string message = null;
            // The comparison is case-sensitive. Message stays null for VRS and RTX, so
            // ProgressMsgChanged then carries a null Msg.
            if (surveytype == "Base")
                (status, message) = _facade.StartInternalRadioBaseSurvey(baseLat, baseLng, baseHeight);
            else if (surveytype == "Rover")
                (status, message) = _facade.StartInternalRadioRoverSurvey();
            else if (surveytype == "VRS")
                status = _facade.StartVrsSurvey(server, int.Parse(port), username, password, source);
            else
                status = _facade.StartRtxSurvey();
            // The label falls back to "RTX" only for a null type. A type of "Rtk" runs RTX but
            // reports "Rtk survey: …".
            SurveyStatus($"{surveytype ?? "RTX"} survey: {status}");
            ProgressMsgChanged?.Invoke(this, new ProgressMsgArgs { Msg = message });
        }

        /// <summary>
        /// Ends a running survey ("Ending Survey"); with none running, disconnects the receiver.
        /// </summary>
        public void BeginDisconnect()
        {
            // Disconnect runs only when StopSurvey fails, so with a survey running the first call
            // just ends it and a second call disconnects.
            if (_facade.StopSurvey() == DriverReturnCode.CAT_OK)
                ProgressMsgChanged?.Invoke(this, new ProgressMsgArgs { Msg = "Ending Survey" });
            else
                SensorStatus(_facade.Disconnect() == DriverReturnCode.CAT_OK ? "Disconnected" : "Unable to disconnect");
        }

        /// <summary>
        /// Asks the NTRIP caster for its source table and keeps the mount points of its STR records.
        /// </summary>
        public async Task<bool> BeginGetNtripSourceAsync()
        {
            mountPoints = null;
            var found = new List<string>();
            try
            {
                using (var client = new TcpClient())
                {
                    await client.ConnectAsync(server, int.Parse(port));
                    var stream = client.GetStream();
                    // Builds HTTP Basic credentials: the ASCII bytes of "username:password" in
                    // Base64.
                    var auth = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{username}:{password}"));
                    var request = Encoding.ASCII.GetBytes($"GET / HTTP/1.0\r\nUser-Agent: NTRIP SolvaLin\r\nAuthorization: Basic {auth}\r\n\r\n");
                    await stream.WriteAsync(request, 0, request.Length);

                    var reader = new StreamReader(stream, Encoding.ASCII);
                    var statusLine = await reader.ReadLineAsync();
                    // Any status line containing " 200 " passes, for example "HTTP/1.0 200 OK". A
                    // closed stream or another code returns false and leaves mountPoints null.
                    if (statusLine == null || !statusLine.Contains(" 200 "))
                        return false;
                    string line;
                    // Reading stops at ENDSOURCETABLE or end of stream. Only STR records are kept,
                    // and field 1 is the mount point: "STR;MP01;…" gives "MP01".
                    while ((line = await reader.ReadLineAsync()) != null && line != "ENDSOURCETABLE")
                        if (line.StartsWith("STR;"))
                            found.Add(line.Split(';')[1]);
                }
            }
            catch (Exception)
            {
                return false;
            }
            // The cache is set on every successful read, even when empty, but only a non-empty
            // list returns true.
            mountPoints = found;
            return found.Count > 0;
        }

        /// <summary>
        /// Calls back synchronously with the cached list, or with null if no lookup has succeeded.
        /// </summary>
        public void BeginReadMountPointCache(Action<List<string>> callback) => callback(mountPoints);

        private void SensorStatus(string status) => SensorStatusHandler?.Invoke(this, new StatusUpdateArgs { Status = status });

        private void SurveyStatus(string status) => SurveyStatusHandler?.Invoke(this, new StatusUpdateArgs { Status = status });
    }
}
