/*
 * Fills a list from the bonded Bluetooth devices and returns the tapped one to the caller as a
 * result.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace SolvaLin.Droid
{
    /// <summary>
    /// Lists the bonded Bluetooth devices; a tap returns the device in the extra "BluetoothDevice".
    /// </summary>
    [Activity(Label = "Select Bluetooth Device")]
    public class BTSelectActivity : ListActivity
    {
        /// <summary>
        /// Built in the same order as the adapter rows, so a row's position indexes the matching
        /// device.
        /// </summary>
        List<BluetoothDevice> devices;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            devices = BluetoothAdapter.DefaultAdapter.BondedDevices.ToList();
            ListAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, devices.Select(d => $"{d.Name}\n{d.Address}").ToList());
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var intent = new Intent();
            // The device itself goes into the intent as a Parcelable extra, not just its address.
            intent.PutExtra("BluetoothDevice", devices[position]);
            SetResult(Result.Ok, intent);
            Finish();
        }
    }
}
