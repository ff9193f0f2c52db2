// Stand-in for Mono.Android's Android.OS, Android.Util, Android.Views (window and keys), Android.Widget.Toast,
// Android.Nfc, Android.Runtime attributes, Android.Manifest and the Java.Lang/Java.IO classes the app names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AndroidHost;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadCalendar = "android.permission.READ_CALENDAR";
            public const string WriteCalendar = "android.permission.WRITE_CALENDAR";
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
            public const string BluetoothAdvertise = "android.permission.BLUETOOTH_ADVERTISE";
        }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Q = 29,
        S = 31,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)Host.SdkInt;
        }
    }

    public interface IParcelable
    {
    }

    public class CancellationSignal : Java.Lang.Object
    {
    }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal void Put(string key, object value) => values[key] = value;

        public void PutString(string key, string value) => values[key] = value;

        /// <summary>
        /// Values that are not Java objects come back wrapped in Boxed, where Android gives Java
        /// types such as Java.Lang.String.
        /// </summary>
        public Java.Lang.Object Get(string key) => values.TryGetValue(key, out var v) ? v as Java.Lang.Object ?? new Java.Lang.Boxed(v) : null;

        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;

        public Java.Lang.Object GetParcelable(string key) => Get(key);

        public ICollection<string> KeySet() => values.Keys;

        /// <summary>
        /// Android's Bundle prints its map inside Bundle[...] rather than as this bare brace form.
        /// </summary>
        public override string ToString() => "{" + string.Join(", ", values.Select(p => $"{p.Key}={p.Value}")) + "}";
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>
        /// Ends the app as Android would; the host records it and tells the launcher.
        /// </summary>
        public static void KillProcess(int pid) => Host.Kill(pid);
    }

    public static class Environment
    {
        public static string DirectoryPictures => "Pictures";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(Host.DataDirectory, "external", type));
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowFeatures
    {
        ActionBar = 8,
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    public enum Keycode
    {
        Back = 4,
        Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13, Num7 = 14, Num8 = 15, Num9 = 16,
        DpadUp = 19, DpadDown = 20, DpadLeft = 21, DpadRight = 22,
        Tab = 61, Enter = 66, Del = 67,
        F1 = 131, F2 = 132, F3 = 133, F4 = 134,
        Numpad0 = 144, Numpad1 = 145, Numpad2 = 146, Numpad3 = 147, Numpad4 = 148, Numpad5 = 149, Numpad6 = 150, Numpad7 = 151, Numpad8 = 152, Numpad9 = 153,
        NumpadMultiply = 155, NumpadEnter = 160,
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public partial class Toast : Java.Lang.Object
    {
        public string Text { get; private set; }

        /// <summary>
        /// The context and duration are ignored; Android uses the duration to choose how long the
        /// toast stays on screen.
        /// </summary>
        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast { Text = text };

        /// <summary>
        /// Nothing appears on screen; the text only goes to the host's record.
        /// </summary>
        public void Show() => Host.Record($"toast: {Text}");
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Android updates the ids of library resources here; this host's ids are the app's constants.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Nfc
{
    public class NfcManager : Java.Lang.Object
    {
        public NfcAdapter DefaultAdapter => Host.Nfc;
    }

    public class NfcAdapter : Java.Lang.Object
    {
        public const string ActionTechDiscovered = "android.nfc.action.TECH_DISCOVERED";

        public Android.App.Activity DispatchActivity { get; private set; }
        public string[][] TechLists { get; private set; }

        /// <summary>
        /// The intent filters are ignored and the tech lists only kept, so Discover dispatches
        /// every tag, unlike Android, which matches tags against them.
        /// </summary>
        public void EnableForegroundDispatch(Android.App.Activity activity, Android.App.PendingIntent intent, Android.Content.IntentFilter[] filters, string[][] techLists)
        {
            DispatchActivity = activity;
            Dispatch = intent;
            TechLists = techLists;
        }

        Android.App.PendingIntent Dispatch;

        /// <summary>
        /// A tag read while an activity dispatches: as from Android 12, the tag's action and extras are filled into the
        /// pending intent only when it is mutable; an immutable one reaches the activity as it was made.
        /// </summary>
        public void Discover(Android.Content.Intent tag) => DispatchActivity.PerformNewIntent(Dispatch.Flags.HasFlag(Android.App.PendingIntentFlags.Mutable) ? tag : Dispatch.Intent);

        public void DisableForegroundDispatch(Android.App.Activity activity) => DispatchActivity = null;
    }
}

namespace Android.Nfc.Tech
{
    public class Ndef : Java.Lang.Object
    {
    }

    public class MifareClassic : Java.Lang.Object
    {
    }
}

namespace Java.Lang
{
    /// <summary>
    /// A value of a bundle as Java sees it (a String, Long, ...).
    /// </summary>
    public class Boxed : Object
    {
        public Boxed(object value) => Value = value;

        public object Value { get; }

        public override string ToString() => Value?.ToString();
    }

    public class SecurityException : Exception
    {
        public SecurityException(string message) : base(message) { }
    }

    public class Class : Object
    {
        public string Name { get; private set; }

        public static Class FromType(Type type) => new Class { Name = type.Namespace.ToLowerInvariant() + "." + type.Name };
    }
}

namespace Java.IO
{
    public class IOException : Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        public File(string path) => AbsolutePath = Path.GetFullPath(path);

        public File(File parent, string child) : this(Path.Combine(parent.AbsolutePath, child)) { }

        public string AbsolutePath { get; }

        public bool Exists() => System.IO.File.Exists(AbsolutePath) || Directory.Exists(AbsolutePath);
    }
}
