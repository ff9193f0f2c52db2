/*
 * Connection states that IRD8KDevice reports through its OnConnectionStatus event.
 */
namespace SolvaLin.GlobalEnums
{
    public enum RD8KConnectionStatus
    {
        LISTENING_FOR_CONNECTION,
        ESTABLISHED,
        LOST_CONNECTION,
        FAILED,
    }
}
