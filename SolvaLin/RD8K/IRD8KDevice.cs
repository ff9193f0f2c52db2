/*
 * Contract for a device that streams NMEA sentences after StartListening. Errors arrive as a
 * message/exception pair, and connection changes arrive as RD8KConnectionStatus values.
 */
using System;
using SolvaLin.GlobalEnums;

namespace SolvaLin.RD8K
{
    public interface IRD8KDevice
    {
        event EventHandler<string> OnNMEAOutput;
        event EventHandler<Tuple<string, Exception>> OnError;
        event EventHandler<RD8KConnectionStatus> OnConnectionStatus;
        void StartListening();
        void StopListening();
    }
}
