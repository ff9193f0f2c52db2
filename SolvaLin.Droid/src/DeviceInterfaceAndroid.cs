using Android.Content;
using Android.Media;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using SolvaLin.Dependency_Services;
using SolvaLin.GlobalEnums;
using System;
using Xamarin.Forms;
using static Android.Provider.Settings;

[assembly: Dependency(typeof(SolvaLin.Droid.DeviceInterfaceAndroid))]
namespace SolvaLin.Droid
{
    class DeviceInterfaceAndroid : IDeviceInterface
    {
        /// <summary>
        /// Static, so every instance shares the application context that was captured last.
        /// </summary>
        private static Context _context;
        MediaPlayer _beep;
        MediaPlayer _success;
        MediaPlayer _failure;
        MediaPlayer _confirm;
        

        //Android certified screen sizes: from small to large
        //426dp x 320dp
        //470dp x 320dp
        //640dp x 360dp
        //960dp x 540dp
        //1024dp x 600dp
        //1280dp x 720dp
        //1184dp x 768dp
        //1920dp x 1152dp
        public DeviceInterfaceAndroid()
        {
            _context = Android.App.Application.Context;
            // Each sound is loaded once here. Each Play method restarts the same player.
            _beep = MediaPlayer.Create(Android.App.Application.Context, Resource.Raw.beep);
            _success = MediaPlayer.Create(Android.App.Application.Context, Resource.Raw.success);
            _failure = MediaPlayer.Create(Android.App.Application.Context, Resource.Raw.failure);
            _confirm = MediaPlayer.Create(Android.App.Application.Context, Resource.Raw.confirm);
        }

        /// <summary>
        /// Get the screen diagonal size
        /// </summary>
        /// <returns></returns>
        public double GetScreenDiagonalSize()
        {
            DisplayMetrics dm = Android.Content.Res.Resources.System.DisplayMetrics;
            int w = dm.WidthPixels;
            int h = dm.HeightPixels;
            // Pixels divided by dots per inch gives inches. For example, 1080 px at 420 dpi is
            // about 2.57 in.
            double widthInch = w / dm.Xdpi;
            double heightInch = h / dm.Ydpi;
            double widthSquared = Math.Pow(widthInch, 2);
            double heightSquared = Math.Pow(heightInch, 2);
            double diagonalSizeInch = Math.Sqrt(widthSquared + heightSquared);

            return diagonalSizeInch;
        }

        /// <summary>
        /// Get screen width
        /// </summary>
        /// <returns></returns>
        public double GetScreenWidth()
        {
            DisplayMetrics dm = Android.Content.Res.Resources.System.DisplayMetrics;
            // Pixels divided by density gives dp. For example, 1080 px at a density of 2.625 is
            // about 411 dp.
            return dm.WidthPixels / dm.Density;
        }

        /// <summary>
        /// Go to device settings. First need to enable developer settings, then go to developer settings page
        /// </summary>
        /// <param name="deviceSettings"></param>
        public void GoToDeviceSettings(DeviceSettingsPages deviceSettings)
        {
            Intent intent = new Intent();
            // NewTask is needed because the application context is not an activity.
            intent.AddFlags(ActivityFlags.NewTask);
            // For any other enum value no action is set, and the intent is still started.
            switch (deviceSettings)
            {
                case DeviceSettingsPages.DevelopmentSettings:
                    intent.SetAction("android.settings.APPLICATION_DEVELOPMENT_SETTINGS");
                    break;
                case DeviceSettingsPages.LocaleSettings:
                    intent.SetAction("android.settings.LOCALE_SETTINGS");
                    break;
            }

            _context.StartActivity(intent);
        }

        /// <summary>
        /// Go to device location settings
        /// </summary>
        public void GoToLocationSettings()
        {
            Intent intent = new Intent(ActionLocationSourceSettings);
            intent.AddFlags(ActivityFlags.NewTask);
            _context.StartActivity(intent);
        }

        /// <summary>
        /// Play beep
        /// </summary>
        /// <returns></returns>
        public bool PlayBeep()
        {
            _beep.Start();
            return true;
        }

        /// <summary>
        /// Play Confirm
        /// </summary>
        /// <returns></returns>
        public bool PlayConfirm()
        {
            _confirm.Start();
            return true;
        }

        /// <summary>
        /// Play Failure
        /// </summary>
        /// <returns></returns>
        public bool PlayFailure()
        {
            _failure.Start();
            return true;
        }

        /// <summary>
        /// Play Success
        /// </summary>
        /// <returns></returns>
        public bool PlaySuccess()
        {
            _success.Start();
            return true;
        }
    }
}
