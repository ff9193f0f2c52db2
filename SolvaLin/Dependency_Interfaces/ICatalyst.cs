/*
 * A platform implements this contract for a GNSS receiver source. The source is enabled and logged
 * into, and it reports fixes in two ways: a caller can poll GetCatalystLocation, or it can handle
 * LocationEvent, which delivers CatalystEventArgs. It takes correction-service settings through
 * SetVRSSettings. ReadNtripSourceList hands back a TaskCompletionSource, so the caller awaits its
 * Task until the implementation completes it with the list of source names.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SolvaLin.Event_Handlers_and_Event_Arguments;
using SolvaLin.Models;

namespace SolvaLin.Dependency_Interfaces
{
    public interface ICatalyst
    {
        bool IsEnabled { get; set; }
        bool TMMLoggedIn { get; }
        event CatalystEventHandler LocationEvent;
        void TrimbleMobileManagerLogin();
        void TrimbleMobileManagerOnDemand();
        void EnableCatalyst();
        LocationValues GetCatalystLocation();
        bool ListenForCatalyst();
        void SetVRSSettings(string driver, string bluetoothDevice, string server, string port, string username, string password, string source, string surveytype);
        Task<bool> GetNTRIPSettings();
        TaskCompletionSource<List<string>> ReadNtripSourceList();
        void RestartTrimbleSurvey();
        void DisconnectTrimbleSurvey();
        void SetRoverLocation(double lat, double lng, double height);
    }
}
