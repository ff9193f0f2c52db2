// Stand-in for Mono.Android's Android.App: activities with their lifecycle and results, the application context,
// services, and the attributes the manifest is written from.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidHost;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    public enum StartCommandResult
    {
        StickyCompatibility = 0,
        Sticky = 1,
        NotSticky = 2,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x8000000,
        Immutable = 0x4000000,
        Mutable = 0x2000000,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPathPrefix { get; set; }
    }

    public class Application : ContextWrapper
    {
        public static Context Context => Host.Application;
    }

    public class PendingIntent : Java.Lang.Object
    {
        public Intent Intent { get; private set; }
        public PendingIntentFlags Flags { get; private set; }

        /// <summary>
        /// Ignores context and requestCode and always returns a new object. On Android, intents
        /// that match with the same request code share one system-held PendingIntent, which
        /// UpdateCurrent then refreshes.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent, Flags = flags };
    }

    public class Window
    {
        public WindowFeatures Features { get; private set; }

        public bool RequestFeature(WindowFeatures featureId)
        {
            Features |= featureId;
            return true;
        }
    }

    public partial class Activity : ContextWrapper
    {
        internal Activity Caller;
        internal int CallerRequestCode;
        Result resultCode = Result.Canceled;
        Intent resultData;

        public Window Window { get; } = new Window();
        public Intent Intent { get; set; }
        public int ThemeResId { get; private set; }
        public bool IsFinishing { get; private set; }
        public override Context ApplicationContext => Host.Application;

        public virtual void SetTheme(int resId)
        {
            Host.ResourcePath(resId);
            ThemeResId = resId;
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        public virtual void OnBackPressed() => Finish();

        internal void PerformCreate(Bundle bundle) => OnCreate(bundle);
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformResult(int requestCode, Result result, Intent data) => OnActivityResult(requestCode, result, data);
        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        /// <summary>
        /// Runs the action at once on the calling thread, whatever thread that is. Android posts it
        /// to the main thread unless the caller is already there.
        /// </summary>
        public void RunOnUiThread(Action action) => action();

        /// <summary>
        /// An intent without a component type is only recorded here. Android would resolve it to a
        /// matching activity or throw ActivityNotFoundException.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            if (intent.ComponentType == null)
            {
                Host.Record($"activity for result {requestCode} -> {Host.Answered(intent)}");
                return;
            }
            Host.Launch(intent.ComponentType, intent, this, requestCode);
        }

        public void SetResult(Result resultCode, Intent data = null)
        {
            this.resultCode = resultCode;
            resultData = data;
        }

        /// <summary>
        /// Runs OnPause, OnStop and OnDestroy, then the caller's OnActivityResult and OnResume,
        /// synchronously inside Finish. Android runs these callbacks later on the main looper.
        /// </summary>
        public virtual void Finish()
        {
            IsFinishing = true;
            Host.Record($"finish activity {GetType().Name}");
            OnPause();
            OnStop();
            OnDestroy();
            if (Caller == null)
                return;
            Host.Current = Caller;
            Caller.OnActivityResult(CallerRequestCode, resultCode, resultData);
            Caller.OnResume();
        }
    }

    public abstract class Service : ContextWrapper
    {
        public abstract IBinder OnBind(Intent intent);
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnDestroy() { }
    }
}
