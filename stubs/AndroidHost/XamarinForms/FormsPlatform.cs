// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): FormsAppCompatActivity, Forms.Init
// and AndroidAppLinks. The real Xamarin.Forms core from NuGet does the rest once Forms.Init hands it these services.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidHost;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        /// <summary>
        /// Inflates the tab and tool bars and shows the app.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            // Only resolves the two resources and sets Application.Current; Xamarin.Forms also
            // builds the platform and shows the main page.
            Host.ResourcePath(TabLayoutResource);
            Host.ResourcePath(ToolbarResource);
            Application.Current = application;
            Host.Record($"application loaded {application.GetType().Name}");
        }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void SetFlags(params string[] flags) => Device.SetFlags(flags);

        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>
        /// The main thread is whichever thread calls: work posted to it runs at once.
        /// </summary>
        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            /// <summary>
            /// Runs the action at once on the calling thread, where Xamarin.Forms posts it to the
            /// Android main looper.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => new AnimationsOffTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => Convert.ToHexString(MD5.HashData(System.Text.Encoding.UTF8.GetBytes(input)));
            public string GetMD5Hash(string input) => GetHash(input);
            /// <summary>
            /// A fixed 14 for every size and element, where Xamarin.Forms works the value out per
            /// NamedSize.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken);
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => Host.Record($"open uri {uri}");
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                // The callback runs on thread-pool threads, not on the main thread as in
                // Xamarin.Forms.
                timer = new Timer(_ => { if (!callback()) timer.Dispose(); }, null, interval, interval);
            }
            public void QuitApplication() => Host.Record("quit application");
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(view.WidthRequest, view.HeightRequest));
        }

        /// <summary>
        /// Animations are off on this device, as with Android's animator duration scale at 0: each goes straight to its end.
        /// </summary>
        class AnimationsOffTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer() { }

            protected override void DisableTimer() { }
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppLinks
{
    public static class AndroidAppLinks
    {
        public static void Init(Activity activity) => Host.Record($"app links for {activity.GetType().Name}");
    }
}
