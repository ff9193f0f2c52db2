// Stand-in for Mono.Android's Android.Content (contexts, intents, broadcasts, services, preferences, content
// providers, packages), Android.Net.Uri, Android.Database and Android.Provider.MediaStore, run in this process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using AndroidHost;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
        IncludeStoppedPackages = 0x20,
        NewDocument = 0x80000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
    }

    [Flags]
    public enum ReceiverFlags
    {
        Exported = 2,
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public class ActivityNotFoundException : Exception
    {
    }

    public abstract partial class Context : Java.Lang.Object
    {
        public const string BluetoothService = "bluetooth";
        public const string LocationService = "location";
        public const string NfcService = "nfc";

        public virtual Context ApplicationContext => Host.Application;
        public string PackageName => Host.PackageName;
        public PackageManager PackageManager { get; } = new PackageManager();
        public ContentResolver ContentResolver => Host.Content;
        public Resources Resources => Resources.System;

        /// <summary>
        /// One manager of each kind for the whole device; tests and tries set their state.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => Host.Services.GetOrAdd(name, n => n switch
        {
            NfcService => new Android.Nfc.NfcManager(),
            LocationService => new Android.Locations.LocationManager(),
            BluetoothService => new Android.Bluetooth.BluetoothManager(),
            _ => null,
        });

        /// <summary>
        /// An intent without a component type is only recorded. Android resolves it to a matching
        /// activity or throws ActivityNotFoundException when none exists.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            if (intent.ComponentType != null)
                Host.Launch(intent.ComponentType, intent);
            else
                Host.Record($"activity -> {Host.Answered(intent)}");
        }

        /// <summary>
        /// A broadcast for another package leaves the app; others reach the receivers registered here.
        /// </summary>
        public void SendBroadcast(Intent intent)
        {
            if (intent.Package != null && intent.Package != PackageName)
                Host.Record($"broadcast -> {intent}");
            else
                Host.Broadcast(intent);
        }

        /// <summary>
        /// From Android 14 a receiver of other apps' broadcasts must say whether it is exported.
        /// </summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            if (Host.SdkInt >= 34)
                throw new Java.Lang.SecurityException($"{PackageName}: One of RECEIVER_EXPORTED or RECEIVER_NOT_EXPORTED should be specified when a receiver isn't being registered exclusively for system broadcasts");
            return RegisterReceiver(receiver, filter, ReceiverFlags.Exported);
        }

        /// <summary>
        /// The flags are ignored, so every receiver gets every matching broadcast, and null is
        /// always returned. Android returns the current sticky broadcast that matches the filter,
        /// if there is one.
        /// </summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ReceiverFlags flags)
        {
            lock (Host.Receivers)
                Host.Receivers.Add((receiver, filter));
            return null;
        }

        /// <summary>
        /// Does nothing for a receiver that was never registered. Android throws
        /// IllegalArgumentException in that case.
        /// </summary>
        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Host.Receivers)
                Host.Receivers.RemoveAll(r => r.receiver == receiver);
        }

        /// <summary>
        /// Creates the service and calls OnStartCommand synchronously on the caller's thread,
        /// always with flags 0 and startId 1. Android runs the call later on the main thread and
        /// increments startId with each start request.
        /// </summary>
        public void StartService(Intent intent)
        {
            Service service;
            lock (Host.RunningServices)
                if (!Host.RunningServices.TryGetValue(intent.ComponentType, out service))
                {
                    Host.RunningServices[intent.ComponentType] = service = (Service)Activator.CreateInstance(intent.ComponentType);
                    Host.Record($"service started {intent.ComponentType.Name}");
                }
            service.OnStartCommand(intent, 0, 1);
        }

        public bool StopService(Intent intent)
        {
            Service service;
            lock (Host.RunningServices)
                if (!Host.RunningServices.Remove(intent.ComponentType, out service))
                    return false;
            Host.Record($"service stopped {intent.ComponentType.Name}");
            service.OnDestroy();
            return true;
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (Host.Preferences)
            {
                if (!Host.Preferences.TryGetValue(name, out var values))
                    Host.Preferences[name] = values = new Dictionary<string, object>();
                return new SharedPreferences(values);
            }
        }

        /// <summary>
        /// Only records the grant; the target package gets no real access, unlike on Android.
        /// </summary>
        public void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags) => Host.Record($"uri permission {modeFlags} on {uri} to {toPackage}");
    }

    public class ContextWrapper : Context
    {
    }

    public class ContextThemeWrapper : ContextWrapper
    {
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        void Apply();
    }

    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly Dictionary<string, object> values;
        readonly Dictionary<string, object> pending = new Dictionary<string, object>();

        public SharedPreferences(Dictionary<string, object> values) => this.values = values;

        /// <summary>
        /// Edit returns this object itself, so all editors taken from one GetSharedPreferences
        /// result share one pending set, and Apply only updates memory. Android hands out a fresh
        /// editor on each call and also writes the values to disk.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public string GetString(string key, string defValue)
        {
            lock (values)
                return values.TryGetValue(key, out var value) ? (string)value : defValue;
        }

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            pending[key] = value;
            return this;
        }

        public void Apply()
        {
            lock (values)
                foreach (var pair in pending)
                    values[pair.Key] = pair.Value;
            pending.Clear();
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionInsert = "android.intent.action.INSERT";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        public Intent() { }

        public Intent(string action) => Action = action;

        public Intent(Context packageContext, Type type) => ComponentType = type;

        public string Action { get; private set; }
        public string Package { get; private set; }
        public Type ComponentType { get; }
        public ActivityFlags Flags { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public Bundle Extras { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent PutExtra(string name, object value)
        {
            (Extras ??= new Bundle()).Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, string value) => PutExtra(name, (object)value);
        public Intent PutExtra(string name, long value) => PutExtra(name, (object)value);
        public Intent PutExtra(string name, Java.Lang.Object value) => PutExtra(name, (object)value);

        public string GetStringExtra(string name) => Extras?.GetString(name);

        public override string ToString() => $"Intent {{ act={Action} pkg={Package} cmp={ComponentType?.Name} dat={Data} flg=0x{(int)Flags:x} extras={Extras} }}";
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action) => Actions.Add(action);

        public List<string> Actions { get; } = new List<string>();

        public void AddAction(string action) => Actions.Add(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void Put(string key, string value) => Values[key] = value;
        public void Put(string key, int value) => Values[key] = value;
        public void Put(string key, long value) => Values[key] = value;
        public void Put(string key, bool value) => Values[key] = value;
    }

    public static class ContentUris
    {
        public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id) => Android.Net.Uri.Parse($"{contentUri}/{id}");
    }

    /// <summary>
    /// The device's content providers as in-memory tables, one a content URI; files stand behind content URIs.
    /// </summary>
    public class ContentResolver : Java.Lang.Object
    {
        readonly Dictionary<string, List<Dictionary<string, object>>> tables = new Dictionary<string, List<Dictionary<string, object>>>();
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

        internal void Clear()
        {
            lock (tables)
            {
                tables.Clear();
                files.Clear();
            }
        }

        public List<Dictionary<string, object>> Rows(Android.Net.Uri uri)
        {
            lock (tables)
                return tables.TryGetValue(uri.ToString(), out var rows) ? rows.ToList() : new List<Dictionary<string, object>>();
        }

        /// <summary>
        /// Accepts any URI and creates its table on first insert. Android throws
        /// IllegalArgumentException for a URI whose authority has no provider.
        /// </summary>
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            lock (tables)
            {
                if (!tables.TryGetValue(url.ToString(), out var rows))
                    tables[url.ToString()] = rows = new List<Dictionary<string, object>>();
                var row = new Dictionary<string, object>(values.Values) { ["_id"] = (long)rows.Count + 1 };
                rows.Add(row);
                return ContentUris.WithAppendedId(url, (long)row["_id"]);
            }
        }

        /// <summary>
        /// A file (an image the test or try adds) behind the content URI of its row.
        /// </summary>
        public Android.Net.Uri AddFile(Android.Net.Uri url, ContentValues values, byte[] contents)
        {
            var uri = Insert(url, values);
            lock (tables)
                files[uri.ToString()] = contents;
            return uri;
        }

        /// <summary>
        /// Selection is "column = ?" or none.
        /// </summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder, CancellationSignal cancellationSignal)
        {
            // Only a single "column = ?" test is understood; sortOrder and cancellationSignal are
            // ignored, and rows come back in insertion order. Android passes the whole selection
            // and sort order to the provider.
            var column = selection?.Split('=')[0].Trim();
            var rows = Rows(uri).Where(r => column == null || (r.TryGetValue(column, out var v) && v?.ToString() == selectionArgs[0]));
            return new Android.Database.Cursor(projection, rows.ToList());
        }

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            if (uri.Scheme == "file")
                return File.OpenRead(uri.Path);
            lock (tables)
                return files.TryGetValue(uri.ToString(), out var contents) ? new MemoryStream(contents) : throw new Java.IO.FileNotFoundException(uri.ToString());
        }

        public void TakePersistableUriPermission(Android.Net.Uri uri, ActivityFlags modeFlags) => Host.Record($"persisted uri permission {modeFlags} on {uri}");
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum Permission
    {
        Granted = 0,
        Denied = -1,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            Host.InstalledPackages.Contains(packageName) ? new PackageInfo { PackageName = packageName } : throw new NameNotFoundException(packageName);

        /// <summary>
        /// Returns only an ACTION_MAIN intent naming the package. Android's launch intent also
        /// names the launcher activity, carries the launcher category and sets NewTask.
        /// </summary>
        public Intent GetLaunchIntentForPackage(string packageName) =>
            Host.InstalledPackages.Contains(packageName) ? new Intent(Intent.ActionMain).SetPackage(packageName) : null;
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        public Android.Util.DisplayMetrics DisplayMetrics => Host.Display;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly System.Uri uri;

        Uri(string text) => uri = new System.Uri(text);

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);

        public string Scheme => uri.Scheme;
        public string Path => System.Uri.UnescapeDataString(uri.AbsolutePath);
        public string LastPathSegment => uri.Segments.Last().TrimEnd('/');

        public override string ToString() => uri.OriginalString;
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }
        int GetColumnIndex(string columnName);
        bool MoveToNext();
        string GetString(int columnIndex);
        long GetLong(int columnIndex);
    }

    class Cursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns;
        readonly List<Dictionary<string, object>> rows;
        int position = -1;

        public Cursor(string[] columns, List<Dictionary<string, object>> rows)
        {
            this.columns = columns;
            this.rows = rows;
        }

        public int Count => rows.Count;
        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
        public bool MoveToNext() => ++position < rows.Count;
        public string GetString(int columnIndex) => rows[position].TryGetValue(columns[columnIndex], out var v) ? v?.ToString() : null;
        public long GetLong(int columnIndex) => Convert.ToInt64(rows[position][columns[columnIndex]]);
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public static class Images
        {
            public static class ImageColumns
            {
                public const string Id = "_id";
                public const string DisplayName = "_display_name";
            }

            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }
    }
}
