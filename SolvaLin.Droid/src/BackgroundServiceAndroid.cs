/*
 * Android service that hosts the shared background task manager, starting it once per service
 * lifetime and stopping it when the service is destroyed.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using SolvaLin.Background_Service;
using Xamarin.Forms;

namespace SolvaLin.Droid
{
    [Service]
    public class BackgroundServiceAndroid : Service
    {

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        /// <summary>
        /// Static, so repeated StartService calls, each of which reaches OnStartCommand, do not
        /// start the manager twice.
        /// </summary>
        private static bool _isRunning;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (!_isRunning)
            {
                BackgroundServiceManager.Instance.Start();
                _isRunning = true;
            }

            // This means that the service will be restarted again and again while the 
            // task is not completed yet.
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            _isRunning = false;
            BackgroundServiceManager.Instance.Stop(false);
        }
    }
}
