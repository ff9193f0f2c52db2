/*
 * Contract to detect a scanner app, launch it, and say whether scanning is supported.
 */
namespace SolvaLin.Interfaces
{
    public interface IKScannerCommunicator
    {
        bool ScannerAppInstalled();
        void OpenScannerApp();
        bool IsScanningSupported { get; }
    }
}
