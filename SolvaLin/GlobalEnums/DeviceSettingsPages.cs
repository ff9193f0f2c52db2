/*
 * System settings pages that IDeviceInterface.GoToDeviceSettings can be asked to open.
 */
namespace SolvaLin.GlobalEnums
{
    public enum DeviceSettingsPages
    {
        DevelopmentSettings,
        LocaleSettings,
    }
}
