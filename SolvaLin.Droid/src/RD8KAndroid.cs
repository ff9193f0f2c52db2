using Android.App;
using Android.Bluetooth;
using Android.Runtime;
using Java.IO;
using Java.Util;
using SolvaLin.GlobalEnums;
using SolvaLin.RD8K;
using System;
using System.Threading;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(SolvaLin.Droid.RD8KAndroid))]
namespace SolvaLin.Droid
{
    /// <summary>
    /// Listens as an RFCOMM server for NMEA lines sent over Bluetooth by the locator.
    /// </summary>
    internal class RD8KAndroid : IRD8KDevice
    {
        /// <summary>
        /// Event that is fired when the BT Socket receives a new NMEA string
        /// </summary>
        public event EventHandler<string> OnNMEAOutput;
        /// <summary>
        /// Event that is fired when an error occurs on the BT connection
        /// </summary>
        public event EventHandler<Tuple<string, Exception>> OnError;
        /// <summary>
        /// Event that is fired when the BT connection changes
        /// </summary>
        public event EventHandler<RD8KConnectionStatus> OnConnectionStatus;
        /// <summary>
        /// The standard Serial Port Profile UUID; the sending device must use the same one.
        /// </summary>
        private Java.Util.UUID commsUUID = Java.Util.UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");
        private CancellationTokenSource _ct = new CancellationTokenSource();

        private BluetoothAdapter _bluetoothAdapter;
        private BluetoothServerSocket _serverSocket;

        private bool _isListening;

        public RD8KAndroid()
        {
            BluetoothManager manager = Application.Context.GetSystemService(Android.Content.Context.BluetoothService) as BluetoothManager;
            _bluetoothAdapter = manager.Adapter;
        }
        /// <summary>
        /// This method starts a new task to listen for NMEA strings
        /// </summary>
        public void StartListening()
        {
            // The flag stops a second server socket while one is already listening.
            if (_isListening)
                return;
            _isListening = true;
            // A fresh token source is needed because a cancelled one cannot be reset.
            _ct = new CancellationTokenSource();
            // Each loop keeps the token it started with, so a later StartListening cannot revive it.
            var token = _ct.Token;
            try
            {
                OnConnectionStatus?.Invoke(this, RD8KConnectionStatus.LISTENING_FOR_CONNECTION);
                _serverSocket = _bluetoothAdapter.ListenUsingRfcommWithServiceRecord("K-Mobile", commsUUID);
                Task.Run(() =>
                {
                    HandleSocketData(token);
                }, token);
                // ESTABLISHED is raised as soon as the socket exists, before any device connects.
                OnConnectionStatus?.Invoke(this, RD8KConnectionStatus.ESTABLISHED);
            }
            catch (IOException e)
            {
                _isListening = false;
                OnError?.Invoke(this, new Tuple<string, Exception>("Error connecting to RD8K", e));
                OnConnectionStatus?.Invoke(this, RD8KConnectionStatus.FAILED);
            }
            catch (Exception e)
            {
                _isListening = false;
                OnError?.Invoke(this, new Tuple<string, Exception>("Error connecting to RD8K", e));
                OnConnectionStatus?.Invoke(this, RD8KConnectionStatus.FAILED);
            }
        }
        /// <summary>
        /// This method contains the actual loop until the task is cancelled.
        /// </summary>
        private void HandleSocketData(CancellationToken token)
        {
            global::Android.Bluetooth.BluetoothSocket socket = null;

            // Each pass accepts a new connection and reads its lines until the stream ends.
            while (!token.IsCancellationRequested)
            {

                try
                {
                    // Accept blocks until a device connects; StopListening closes the server
                    // socket to wake it.
                    socket = _serverSocket.Accept();
                    InputStreamReader isr = new InputStreamReader(socket.InputStream, "ASCII");
                    BufferedReader reader = new BufferedReader(isr);
                    string outputString;
                    while (!token.IsCancellationRequested && (outputString = reader.ReadLine()) != null)
                        OnNMEAOutput?.Invoke(this, outputString);

                    // A null line means the stream ended, so the loop stops and reports the
                    // lost link, after which listening can be started again.
                    if (!token.IsCancellationRequested)
                        StopListening();
                    OnConnectionStatus?.Invoke(this, RD8KConnectionStatus.LOST_CONNECTION);
                    break;
                }
                catch (Exception e)
                {
                    // Closing the server socket on StopListening wakes Accept with an exception.
                    if (token.IsCancellationRequested)
                        break;
                    OnError?.Invoke(this, new Tuple<string, Exception>("Error reading RD8K data...", e));
                    // A failed Accept leaves no socket: the server socket is broken or the adapter
                    // off, so the loop stops rather than retry at once.
                    if (socket == null)
                        break;
                    socket.Close();
                    socket = null;
                }
            }
            socket?.Close();
            // Listening ended by a failed Accept stops too, so that it can be started again.
            if (!token.IsCancellationRequested)
                StopListening();
        }
        /// <summary>
        /// This method sets the stop flag to true so that the next loop cycle doesn't happen
        /// </summary>
        public void StopListening()
        {
            // Closing the server socket wakes a blocked Accept, so the loop sees the cancelled
            // token.
            _ct.Cancel();
            _serverSocket?.Close();
            _isListening = false;
        }
    }
}
