// Stand-in for the Android device and OS that run the app: the host's record of what the app sends out, its settings
// (installed packages, granted permissions, display, API level, NFC) and the lifecycle calls Android makes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;

namespace AndroidHost
{
    public static partial class Host
    {
        public static readonly List<string> Log = new List<string>();
        public static Action<string> Output = Console.WriteLine;
        public static readonly HashSet<string> InstalledPackages = new HashSet<string>();
        public static readonly HashSet<string> AnsweredActions = new HashSet<string>();
        public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();
        public static readonly DisplayMetrics Display = new DisplayMetrics();
        public static int SdkInt;
        public static Android.Nfc.NfcAdapter Nfc;
        public static string PackageName;
        public static string DataDirectory;
        public static Application Application;
        public static Activity Current;
        public static bool Killed;
        public static event Action ProcessKilled;
        internal static readonly ConcurrentDictionary<string, Java.Lang.Object> Services = new ConcurrentDictionary<string, Java.Lang.Object>();
        internal static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> Receivers = new List<(BroadcastReceiver, IntentFilter)>();
        internal static readonly Dictionary<Type, Service> RunningServices = new Dictionary<Type, Service>();
        internal static readonly Dictionary<string, Dictionary<string, object>> Preferences = new Dictionary<string, Dictionary<string, object>>();
        public static readonly ContentResolver Content = new ContentResolver();

        static Host() => Reset();

        /// <summary>
        /// A new device: nothing installed or granted, the app's package and permissions from its manifest.
        /// </summary>
        public static void Reset()
        {
            lock (Log) Log.Clear();
            InstalledPackages.Clear();
            AnsweredActions.Clear();
            GrantedPermissions.Clear();
            Services.Clear();
            Receivers.Clear();
            RunningServices.Clear();
            Preferences.Clear();
            Content.Clear();
            Display.WidthPixels = 1080;
            Display.HeightPixels = 1920;
            Display.Density = 2.625f;
            Display.Xdpi = Display.Ydpi = 420;
            SdkInt = 34;
            Nfc = null;
            Killed = false;
            Current = null;
            var manifest = Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml");
            PackageName = File.Exists(manifest) ? XDocument.Load(manifest).Root.Attribute("package").Value : "app";
            DataDirectory = Path.Combine(Path.GetTempPath(), "androidhost-" + System.Environment.ProcessId, PackageName);
            Directory.CreateDirectory(DataDirectory);
            // The app's own data folder, where Android's LocalApplicationData points.
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataDirectory);
            Application = new Application();
        }

        public static void Record(string line)
        {
            lock (Log) Log.Add(line);
            Output?.Invoke(line);
        }

        /// <summary>
        /// An intent with no component goes to the app that answers its action, or the installed package it names; the
        /// system answers its own settings pages. With none, Android finds no activity.
        /// </summary>
        internal static Intent Answered(Intent intent)
        {
            if (intent.Action?.StartsWith("android.settings.") != true && !AnsweredActions.Contains(intent.Action) && !InstalledPackages.Contains(intent.Package))
                throw new ActivityNotFoundException();
            return intent;
        }

        /// <summary>
        /// The activity that Android starts at the app's icon: the one marked MainLauncher.
        /// </summary>
        public static Type FindMainLauncher() => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
            .FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        /// <summary>
        /// Starts the activity; with a caller, its result goes back to the caller when it finishes.
        /// </summary>
        public static Activity Launch(Type activityType, Intent intent = null, Activity caller = null, int requestCode = 0)
        {
            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Intent = intent ?? new Intent(Application, activityType);
            activity.Caller = caller;
            activity.CallerRequestCode = requestCode;
            var theme = activityType.GetCustomAttribute<ActivityAttribute>()?.Theme;
            if (theme != null)
                activity.SetTheme(ResourceId(theme));
            Record($"start activity {activityType.Name}{(caller != null ? $" for result {requestCode}" : "")}");
            Current = activity;
            activity.PerformCreate(new Bundle());
            if (Current == activity)
                activity.PerformResume();
            return activity;
        }

        public static void Key(Keycode keyCode)
        {
            if (!Current.OnKeyDown(keyCode, new KeyEvent(KeyEventActions.Down, keyCode)) && keyCode == Keycode.Back)
                Current.OnBackPressed();
        }

        /// <summary>
        /// Another app's answer to the activity's StartActivityForResult.
        /// </summary>
        public static void Result(int requestCode, Result resultCode, Intent data) => Current.PerformResult(requestCode, resultCode, data);

        /// <summary>
        /// Delivers a broadcast to the receivers registered for its action.
        /// </summary>
        public static int Broadcast(Intent intent)
        {
            List<BroadcastReceiver> matching;
            lock (Receivers)
                matching = Receivers.Where(r => r.filter.Actions.Contains(intent.Action)).Select(r => r.receiver).ToList();
            foreach (var receiver in matching)
                receiver.OnReceive(Application, intent);
            return matching.Count;
        }

        public static void Stop()
        {
            Current?.PerformPause();
            Current?.PerformStop();
        }

        internal static void Kill(int pid)
        {
            Killed = true;
            Record($"process {pid} killed");
            ProcessKilled?.Invoke();
        }

        /// <summary>
        /// Resolves a resource id through the app's Resource class to its file, as aapt laid them out.
        /// </summary>
        public static string ResourcePath(int id)
        {
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(a.GetName().Name + ".Resource")).Where(t => t != null))
                foreach (var nested in type.GetNestedTypes())
                    foreach (var field in nested.GetFields().Where(f => f.IsLiteral && (int)f.GetRawConstantValue() == id))
                    {
                        var folder = Path.Combine(AppContext.BaseDirectory, "Resources", nested.Name.ToLowerInvariant());
                        if (nested.Name == "Style")
                        {
                            var styles = Path.Combine(AppContext.BaseDirectory, "Resources", "values", "styles.xml");
                            if (File.Exists(styles) && XDocument.Load(styles).Root.Elements("style").Any(s => s.Attribute("name").Value.Replace('.', '_') == field.Name))
                                return styles;
                            throw new FileNotFoundException($"style {field.Name} is not in {styles}");
                        }
                        var file = Directory.Exists(folder) ? Directory.GetFiles(folder, field.Name + ".*").FirstOrDefault() : null;
                        return file ?? throw new FileNotFoundException($"resource {nested.Name}.{field.Name} has no file in {folder}");
                    }
            throw new FileNotFoundException($"resource id 0x{id:x} is not in the app's Resource class");
        }

        /// <summary>
        /// "@style/theme.splash_screen" to its id in the app's Resource class.
        /// </summary>
        static int ResourceId(string reference)
        {
            var parts = reference.TrimStart('@').Split('/');
            var field = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(a.GetName().Name + ".Resource+" + char.ToUpper(parts[0][0]) + parts[0].Substring(1)))
                .FirstOrDefault(t => t != null)?.GetField(parts[1].Replace('.', '_'));
            return field != null ? (int)field.GetRawConstantValue() : throw new FileNotFoundException($"{reference} is not in the app's Resource class");
        }
    }
}
