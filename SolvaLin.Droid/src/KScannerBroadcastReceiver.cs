/*
 * Takes scanner broadcasts, reads the scannerdata extra as text and forwards any non-blank value
 * through MessagingCenter under GlobalStringDefinitions.ExternalScannerData, with the barcode
 * string as the sender.
 */
using Android.Content;
using SolvaLin.Utils;
using Xamarin.Forms;

namespace SolvaLin.Droid
{
    internal class KScannerBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            string barcodeData = intent.Extras?.Get("scannerdata")?.ToString();

            if (!string.IsNullOrWhiteSpace(barcodeData))
                MessagingCenter.Send(barcodeData, GlobalStringDefinitions.ExternalScannerData);
        }
    }
}
