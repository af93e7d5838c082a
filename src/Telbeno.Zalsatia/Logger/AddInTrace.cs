namespace Telbeno.Zalsatia.Logger
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Writes messages and exceptions with the time to the trace listeners.
    /// </summary>
    public static class AddInTrace
    {
        public static void WriteLine(string message)
        {
            // DateTime.Now is formatted by the current culture, so the time's text varies by
            // machine.
            Trace.WriteLine(DateTime.Now + " " + message);
        }

        public static void WriteException(Exception exception)
        {
            WriteLine(exception.ToString());
        }
    }
}
