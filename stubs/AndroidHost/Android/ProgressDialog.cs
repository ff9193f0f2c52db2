// Stand-in for Mono.Android's Android.App.ProgressDialog: the host records when one is shown and dismissed.
using Android.Content;
using AndroidHost;

namespace Android.App
{
    public class ProgressDialog : Java.Lang.Object
    {
        string message;

        public static ProgressDialog Show(Context context, string title, string message)
        {
            Host.Record($"progress dialog: {message}");
            return new ProgressDialog { message = message };
        }

        public void Dismiss() => Host.Record($"progress dialog dismissed: {message}");
    }
}
