/*
 * Tracks whether the background task is running, and can ask for a restart by sending
 * StartLongRunningTask through MessagingCenter.
 */
using Xamarin.Forms;

namespace SolvaLin.Background_Service
{
    public class StartLongRunningTask
    {
    }

    public class StopLongRunningTask
    {
        public bool Restart { get; set; }
    }

    /// <summary>
    /// Runs while the platform's background service runs.
    /// </summary>
    public class BackgroundServiceManager
    {
        public static BackgroundServiceManager Instance { get; } = new BackgroundServiceManager();

        public bool IsRunning { get; private set; }

        public void Start()
        {
            IsRunning = true;
        }

        public void Stop(bool restart)
        {
            IsRunning = false;
            // With restart set, the message goes out under the key "StartLongRunningTask" right
            // after IsRunning is cleared.
            if (restart)
                MessagingCenter.Send(new StartLongRunningTask(), "StartLongRunningTask");
        }
    }
}
