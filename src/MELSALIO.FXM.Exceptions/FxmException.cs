/*
 * Carries a message and an inner exception; the CIP handler throws it when a request fails.
 */
using System;

namespace MELSALIO.FXM.Exceptions
{
    public class FxmException : Exception
    {
        public FxmException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
