/*
 * Connects shared-code messages to the Android service: a start message starts
 * BackgroundServiceAndroid and a stop message stops it.
 */
using System;
using Android.Content;
using SolvaLin.Background_Service;
using Xamarin.Forms;

namespace SolvaLin.Droid
{
    public class BackgroundServiceListenerAndroid
    {
        public static void Init(ContextWrapper context)
        {
            MessagingCenter.Subscribe<StartLongRunningTask>(context, "StartLongRunningTask", startService =>
            {
                var intent = new Intent(context, typeof(BackgroundServiceAndroid));
                context.StartService(intent);
            });

            MessagingCenter.Subscribe<StopLongRunningTask>(context, "StopLongRunningTask", stopService =>
            {
                var intent = new Intent(context, typeof(BackgroundServiceAndroid));
                context.StopService(intent);
                // With Restart set, the manager is also stopped with true, in addition to the
                // Stop(false) that the service's OnDestroy issues.
                if (stopService.Restart)
                {
                    BackgroundServiceManager.Instance.Stop(true);
                }
            });
        }
    }
}
