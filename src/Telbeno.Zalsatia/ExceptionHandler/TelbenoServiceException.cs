namespace Telbeno.Zalsatia.ExceptionHandler
{
    using System;

    /// <summary>
    /// Raised when a call to a service fails.
    /// </summary>
    public class TelbenoServiceException : Exception
    {
        /// <summary>
        /// Keeps the cause as InnerException; the tests check that it is set.
        /// </summary>
        public TelbenoServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
