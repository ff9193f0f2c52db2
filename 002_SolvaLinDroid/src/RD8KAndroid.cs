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
            try
            {
                OnConnectionStatus?.Invoke(this, RD8KConnectionStatus.LISTENING_FOR_CONNECTION);
                _serverSocket = _bluetoothAdapter.ListenUsingRfcommWithServiceRecord("K-Mobile", commsUUID);
                Task.Run(() =>
                {
                    HandleSocketData();
                }, _ct.Token);
                // ESTABLISHED is raised as soon as the socket exists, before any device connects.
                OnConnectionStatus?.Invoke(this, RD8KConnectionStatus.ESTABLISHED);
            }
            catch (IOException e)
            {
                OnError?.Invoke(this, new Tuple<string, Exception>("Error connecting to RD8K", e));
                OnConnectionStatus?.Invoke(this, RD8KConnectionStatus.FAILED);
            }
            catch (Exception e)
            {
                OnError?.Invoke(this, new Tuple<string, Exception>("Error connecting to RD8K", e));
                OnConnectionStatus?.Invoke(this, RD8KConnectionStatus.FAILED);
            }
        }
        /// <summary>
        /// This method contains the actual loop until the task is cancelled.
        /// </summary>
        private void HandleSocketData()
        {
            global::Android.Bluetooth.BluetoothSocket socket = null;

            // Each pass accepts a new connection and reads one line from it.
            while (!_ct.IsCancellationRequested)
            {

                try
                {
                    // Accept blocks until a device connects; cancelling the token does not wake
                    // it.
                    socket = _serverSocket.Accept();
                    InputStreamReader isr = new InputStreamReader(socket.InputStream, "ASCII");
                    BufferedReader reader = new BufferedReader(isr);
                    string outputString = reader.ReadLine();
                    if (outputString != null)
                        OnNMEAOutput?.Invoke(this, outputString);
                    else
                    {
                        // A null line means the stream ended, so the loop stops and reports the
                        // lost link.
                        OnConnectionStatus?.Invoke(this, RD8KConnectionStatus.LOST_CONNECTION);
                        break;
                    }
                }
                catch (Exception e)
                {
                    OnError?.Invoke(this, new Tuple<string, Exception>("Error reading RD8K data...", e));
                    socket?.Close();
                }
            }
            socket?.Close();
        }
        /// <summary>
        /// This method sets the stop flag to true so that the next loop cycle doesn't happen
        /// </summary>
        public void StopListening()
        {
            // Cancelling only takes effect when the loop next checks the token, after Accept
            // returns.
            _ct.Cancel();
            _isListening = false;
        }
    }
}
