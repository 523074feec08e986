// Stand-in for the CoreToolkit logger, which no registry serves: it writes each error
// as one line to standard error. Only the member that HttpUtils calls is here.
using System;

namespace com.FourCherries.CoreToolkit.Logging
{
    public static class Logger
    {
        public static void Error(string message, Exception exception, string source, bool notify)
        {
            Console.Error.WriteLine("[" + source + "] " + message + ": " + exception.Message);
        }
    }
}
