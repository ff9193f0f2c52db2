/*
 * Ends the app by first cancelling the Bluetooth dependency service and then killing the current
 * process by its own pid.
 */
using Android.OS;
using SolvaLin.Dependency_Services;
using SolvaLin.DependencyInterfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(SolvaLin.Droid.CloseApplicationAndroid))]
namespace SolvaLin.Droid
{
    class CloseApplicationAndroid : ICloseApp
    {
        public void CloseApplication()
        {
            DependencyService.Get<IBluetooth>().Cancel();
            Process.KillProcess(Process.MyPid());
        }
    }
}
