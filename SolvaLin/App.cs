using System;
using System.IO;
using System.Threading.Tasks;
using SolvaLin.Dependency_Interfaces;
using SolvaLin.Event_Handlers_and_Event_Arguments;
using SolvaLin.Utils;
using Xamarin.Forms;

namespace SolvaLin
{
    public class App : Application
    {
        /// <summary>
        /// Screen size in device-independent units, set by the platform before the app loads.
        /// </summary>
        public static int Width;
        public static int Height;
        public static bool UseHardwareKeyboard;

        /// <summary>
        /// The GNSS receiver the app takes positions from; null until StartLocationService runs.
        /// </summary>
        public static ICatalyst locationService;
        public static CatalystEventArgs LastPosition;

        public App()
        {
            KDBManager.Open(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "kcapture.db3"));
        }

        public static Task StartLocationService()
        {
            var catalyst = DependencyService.Get<ICatalyst>();
            catalyst.LocationEvent += (sender, e) => LastPosition = e;
            locationService = catalyst;
            catalyst.TrimbleMobileManagerLogin();
            return Task.CompletedTask;
        }
    }
}
