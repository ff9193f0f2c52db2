/*
 * Contract for a companion AR app. Callers check that it is installed, open it for line recording,
 * point recording or viewing, and close it. They also send it pelritoFeature geometry, singly or
 * as a batch, along with LocationValues positions.
 */
using System.Collections.Generic;
using SolvaLin.Models;
using SolvaLin.PELRITOLibrary;

namespace SolvaLin.Interfaces
{
    public interface IARAppCommunicator
    {
        bool ArAppInstalled();
        void CloseApp();
        void OpenAppForARLineRecording();
        void OpenAppForARPointRecording();
        void OpenAppForARViewing();
        void SendPelritoFeature(pelritoFeature feature);
        void sendPelritoFeatures(IEnumerable<pelritoFeature> features);
        void SendLocationData(LocationValues locationValues);
    }
}
