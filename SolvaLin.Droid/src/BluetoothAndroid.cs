/*
 * Holds the Bluetooth address the user picked and registers itself as the IBluetooth dependency.
 */
using Android.Bluetooth;
using SolvaLin.DependencyInterfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(SolvaLin.Droid.BluetoothAndroid))]
namespace SolvaLin.Droid
{
    /// <summary>
    /// Keeps the Bluetooth device the user picked in BTSelectActivity.
    /// </summary>
    public class BluetoothAndroid : IBluetooth
    {
        /// <summary>
        /// The cast only works while this class is the registered IBluetooth.
        /// </summary>
        public static BluetoothAndroid Instance => (BluetoothAndroid)DependencyService.Get<IBluetooth>();

        public string DeviceAddress { get; private set; }

        public void SetBluetoothDevice(string address)
        {
            DeviceAddress = address;
        }

        /// <summary>
        /// Clears the stored address and stops discovery if an adapter exists.
        /// </summary>
        public void Cancel()
        {
            DeviceAddress = null;
            BluetoothAdapter.DefaultAdapter?.CancelDiscovery();
        }
    }
}
