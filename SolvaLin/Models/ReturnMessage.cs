/*
 * Immutable result of an operation such as IDeviceCalendar.AddEvent: a success flag, a message,
 * and details that stay null unless given.
 */
namespace SolvaLin.Models
{
    public class ReturnMessage
    {
        public ReturnMessage(bool success, string message, string details = null)
        {
            Success = success;
            Message = message;
            Details = details;
        }

        public bool Success { get; }
        public string Message { get; }
        public string Details { get; }
    }
}
