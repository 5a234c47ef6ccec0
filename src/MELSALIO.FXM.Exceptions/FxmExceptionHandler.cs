/*
 * Writes exceptions to standard error: an FxmException as its message and any inner exception, and
 * any other exception as its full text.
 */
using System;

namespace MELSALIO.FXM.Exceptions
{
    /// <summary>
    /// Logs the exceptions that the model catches, to standard error
    /// </summary>
    public static class FxmExceptionHandler
    {
        public static void LogException(FxmException exception)
        {
            Console.Error.WriteLine("FXM error: " + exception.Message);
            if (exception.InnerException != null)
            {
                // Concatenation uses ToString, which writes the inner exception's type, message
                // and stack trace.
                Console.Error.WriteLine("  caused by: " + exception.InnerException);
            }
        }

        public static void LogSystemException(Exception exception)
        {
            Console.Error.WriteLine("System error: " + exception);
        }
    }
}
