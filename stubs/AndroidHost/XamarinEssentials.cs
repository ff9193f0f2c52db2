// Stand-in for Xamarin.Essentials' Android part (Platform.Init, OnRequestPermissionsResult, Permissions with
// RequiredPermissions): a permission's status is what the host granted.
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using AndroidHost;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted,
    }

    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Android.OS.Bundle bundle) => CurrentActivity = activity;

        /// <summary>
        /// Only records the outcome; Xamarin.Essentials also completes the pending RequestAsync
        /// calls with it.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) =>
            Host.Record($"essentials permissions result {requestCode}: {(grantResults.Contains(Permission.Denied) ? PermissionStatus.Denied : PermissionStatus.Granted)}");
    }

    public static class Permissions
    {
        public abstract class BasePlatformPermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => new (string, bool)[0];

            /// <summary>
            /// No manifest check here: Xamarin.Essentials throws a PermissionException for a
            /// permission that AndroidManifest.xml does not declare.
            /// </summary>
            public Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(
                RequiredPermissions.All(p => !p.isRuntime || Host.GrantedPermissions.Contains(p.androidPermission)) ? PermissionStatus.Granted : PermissionStatus.Denied);
        }

        public class CalendarRead : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[] { (Android.Manifest.Permission.ReadCalendar, true) };
        }

        public class CalendarWrite : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[] { (Android.Manifest.Permission.WriteCalendar, true) };
        }
    }
}
