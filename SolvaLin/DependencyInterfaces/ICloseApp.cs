namespace SolvaLin.DependencyInterfaces
{
    public interface ICloseApp
    {
        void CloseApplication();
    }

    public interface IBluetooth
    {
        /// <summary>
        /// Drops the picked device and stops any discovery.
        /// </summary>
        void Cancel();
    }
}
