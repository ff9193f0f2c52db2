using AndroidHost;
using SolvaLin.Droid;
using Xunit;

namespace SolvaLin.Tests
{
    [CollectionDefinition("Host", DisableParallelization = true)]
    public class HostCollection
    {
    }

    /// <summary>
    /// The app as the launcher starts it, on an Android 14 (API 34) device: once for the run; each call begins a new record on the same device.
    /// </summary>
    static class TestApp
    {
        static MainActivity main;

        public static MainActivity Start()
        {
            if (main == null)
            {
                Host.Output = null;
                Host.Reset();
                main = (MainActivity)Host.Launch(Host.FindMainLauncher());
            }
            lock (Host.Log)
                Host.Log.Clear();
            Host.InstalledPackages.Clear();
            Host.AnsweredActions.Clear();
            Host.GrantedPermissions.Clear();
            Host.SdkInt = 34;
            Host.Killed = false;
            Host.Current = main;
            return main;
        }
    }
}
