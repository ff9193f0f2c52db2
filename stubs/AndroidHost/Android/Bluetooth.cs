// Stand-in for Mono.Android's Android.Bluetooth: the device's adapter with the bonded devices set on it; an RFCOMM
// server socket listens on a loopback TCP port, which the host records, so a client there plays the remote device.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidHost;

namespace Android.Bluetooth
{
    public class BluetoothManager : Java.Lang.Object
    {
        public BluetoothAdapter Adapter { get; } = new BluetoothAdapter();
    }

    public class BluetoothAdapter : Java.Lang.Object
    {
        public static BluetoothAdapter DefaultAdapter => ((BluetoothManager)Application.Context.GetSystemService(Context.BluetoothService)).Adapter;

        public ICollection<BluetoothDevice> BondedDevices { get; } = new List<BluetoothDevice>();
        public bool IsDiscovering { get; set; }

        /// <summary>
        /// Only clears the flag and always returns true. Android stops a running discovery and
        /// returns false when the adapter is off.
        /// </summary>
        public bool CancelDiscovery()
        {
            IsDiscovering = false;
            return true;
        }

        public BluetoothServerSocket ListenUsingRfcommWithServiceRecord(string name, Java.Util.UUID uuid)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Host.Record($"rfcomm {name} {uuid} listening on 127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}");
            return new BluetoothServerSocket(listener);
        }
    }

    public class BluetoothServerSocket : Java.Lang.Object
    {
        readonly TcpListener listener;

        internal BluetoothServerSocket(TcpListener listener) => this.listener = listener;

        public BluetoothSocket Accept() => new BluetoothSocket(listener.AcceptTcpClient());

        public void Close() => listener.Stop();
    }

    public class BluetoothSocket : Java.Lang.Object
    {
        readonly TcpClient client;

        internal BluetoothSocket(TcpClient client) => this.client = client;

        public Stream InputStream => client.GetStream();

        public void Close() => client.Close();
    }

    public class BluetoothDevice : Java.Lang.Object, IParcelable
    {
        /// <summary>
        /// Public constructor, unlike Android, where devices come only from the adapter.
        /// </summary>
        public BluetoothDevice(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; }
        public string Address { get; }
    }
}
