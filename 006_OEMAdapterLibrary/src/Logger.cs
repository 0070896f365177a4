/*
 * Static wrapper over one log4net logger named after this class; levels and output come from the
 * log4net configuration.
 */
using System;
using log4net;

namespace OEMAdapter.Library
{
    public class Logger
    {

        private static readonly log4net.ILog log = LogManager.GetLogger(typeof(Logger));

        public static void LogException(Exception e)
        {

            // Passing the exception lets log4net record its type and stack trace with the message.
            log.Error(e.Message, e);

        }

        public static void LogInfo(string s)
        {
            log.Info(s);
        }

        public static void LogDebug(string s)
        {
            log.Debug(s);
        }

        public static void LogFatal(Exception e)
        {
            log.Fatal(e.Message, e);
        }

    }
}
