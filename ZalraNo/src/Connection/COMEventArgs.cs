using System;

namespace ZalraNo.Connection
{
    /// <summary>
    /// The outcome of a port-level operation (connect, close, PQ100 login/logout). Failures are
    /// returned, not thrown: Success is false, Message says why and Exception holds the cause.
    /// </summary>
    public class COMEventArgs : EventArgs
    {
        public COMEventArgs(bool success, string message, Exception exception)
        {
            Success = success;
            Message = message ?? "";
            Exception = exception;
        }

        public bool Success { get; }
        public string Message { get; }
        public Exception Exception { get; }

        internal static COMEventArgs Ok(string message)
        {
            return new COMEventArgs(true, message, null);
        }

        internal static COMEventArgs Failed(Exception exc)
        {
            return new COMEventArgs(false, exc.Message, exc);
        }
    }
}
