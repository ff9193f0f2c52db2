/*
 * Checks for, and launches, the external scanner app by its package name, registered with the
 * DependencyService as IKScannerCommunicator. Scanned data comes back separately, as a broadcast
 * on SCANNER_DATA_ACTION.
 */
using Android.App;
using SolvaLin.Interfaces;
using System.Runtime.CompilerServices;

[assembly: Xamarin.Forms.Dependency(typeof(SolvaLin.Droid.KScannerAppCommunicatorAndroid))]
namespace SolvaLin.Droid
{
    internal class KScannerAppCommunicatorAndroid : IKScannerCommunicator
    {
        const string SCANNER_APP_PACKAGE_NAME = "com.daldarix.kscanner";
        /// <summary>
        /// MainActivity filters its scanner broadcast receiver on this action.
        /// </summary>
        internal const string SCANNER_DATA_ACTION = SCANNER_APP_PACKAGE_NAME + ".SCANNER_DATA";


        public bool ScannerAppInstalled()
        {
            try
            {
                // GetPackageInfo throws NameNotFoundException when the package is not installed,
                // which is the only path to false.
                Application.Context.PackageManager.GetPackageInfo(SCANNER_APP_PACKAGE_NAME, 0);
                return true;
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException)
            {
                return false;
            }
        }

        public void OpenScannerApp()
        {
            var intent = Application.Context.PackageManager.GetLaunchIntentForPackage(SCANNER_APP_PACKAGE_NAME);

            // The launch intent is null when the package is missing or has no launcher activity;
            // the call then does nothing.
            if (intent == null)
                return;

            // NewTask is needed because the activity is started from the application context, not
            // from an activity.
            intent.AddFlags(Android.Content.ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }

        public bool IsScanningSupported { get => true; }
    }
}
