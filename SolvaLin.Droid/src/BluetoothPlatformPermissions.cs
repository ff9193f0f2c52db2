/*
 * Supplies the Android permissions behind the app's Bluetooth permission check, using
 * Xamarin.Essentials' base permission class. On Android 12 and later the three Bluetooth runtime
 * permissions are required. On older versions the list is empty, so nothing is requested at
 * runtime.
 */
using System.Collections.Generic;
using Android.OS;
using SolvaLin.Extra_Permissions;

[assembly: Xamarin.Forms.Dependency(typeof(SolvaLin.Droid.BluetoothPlatformPermissions))]
namespace SolvaLin.Droid
{
    internal sealed class BluetoothPlatformPermissions : Xamarin.Essentials.Permissions.BasePlatformPermission, IBluetoothPlatformPermissions
    {
        // From PlatformPermissions.Droid.cs
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions
        {
            get
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.S)
                {
                    var permissions = new List<(string, bool)>();
                    ///Required to find devices nearby.
                    permissions.Add((global::Android.Manifest.Permission.BluetoothScan, true));
                    ///Required to connect a know device.
                    permissions.Add((global::Android.Manifest.Permission.BluetoothConnect, true));
                    permissions.Add((global::Android.Manifest.Permission.BluetoothAdvertise, true));

                    return permissions.ToArray();
                }
                else
                {
                    // An empty array rather than null, so the base class finds nothing to request.
                    return new (string, bool)[0];
                }
            }
        }
    }
}
