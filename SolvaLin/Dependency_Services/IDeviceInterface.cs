/*
 * Platform services the shared code calls: it reads screen measurements, opens system settings
 * pages, and plays feedback sounds, each sound call returning a bool.
 */
using SolvaLin.GlobalEnums;

namespace SolvaLin.Dependency_Services
{
    public interface IDeviceInterface
    {
        double GetScreenDiagonalSize();
        double GetScreenWidth();
        void GoToDeviceSettings(DeviceSettingsPages deviceSettings);
        void GoToLocationSettings();
        bool PlayBeep();
        bool PlayConfirm();
        bool PlayFailure();
        bool PlaySuccess();
    }
}
