/*
 * Static wrapper over one log4net logger named after the Logger type; Error and Fatal entries log
 * the exception's message with the exception attached.
 */
using log4net;
using System;

namespace BRIVIRENDataExportUtility.Library
{
	public class Logger
	{
        private static readonly ILog log = LogManager.GetLogger(typeof(Logger));

        public static void LogException(Exception e)
        {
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
