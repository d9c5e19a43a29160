// Stand-in for Microsoft Enterprise Library Exception Handling: every policy logs the exception
// through Logger and then asks the caller to rethrow (Enterprise Library's default post-handling
// action, NotifyRethrow).
using System;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    public static class ExceptionPolicy
    {
        /// <returns>true: the caller should rethrow.</returns>
        public static bool HandleException(Exception exceptionToHandle, string policyName)
        {
            if (exceptionToHandle == null) throw new ArgumentNullException("exceptionToHandle");
            LogEntry entry = new LogEntry();
            entry.Title = "ERROR " + DateTime.Now.ToString("s");
            entry.Message = policyName + ": " + exceptionToHandle;
            entry.Priority = 10;
            Logger.Write(entry);
            return true;
        }
    }
}
