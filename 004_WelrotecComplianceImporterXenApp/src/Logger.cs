/*
 * Writes messages to the console and appends them, with a timestamp and a severity, to a log file
 * that is opened and closed again for each message. LogMessageOnVerbosity checks the static
 * VerbosityLevel property before calling LogMessage; the enum overload only casts to int and
 * delegates. The log path defaults lazily to a file in the current directory the first time it is
 * read while still unset.
 */
using System;
using System.IO;
using System.Text;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    public enum VerbosityLevel
    {
        /// <summary>
        /// Verbose has the value 1, so a message at this level is kept whenever the VerbosityLevel
        /// property is 1 or higher.
        /// </summary>
        Verbose = 1
    }

    public static class Logger
    {
        public static string LogFilePath
        {
            get
            {
                //default to ImportXenAppData.log in the current directory
                if (string.IsNullOrEmpty(m_LogFilePath))
                {
                    m_LogFilePath = Path.Combine(Environment.CurrentDirectory, "ImportXenAppData.log");
                }

                return m_LogFilePath;
            }
            set { m_LogFilePath = value; }
        }

        /// <summary>
        /// Sets the verbosity level of the logger, between 0 and 4; messages logged on a higher
        /// verbosity are left out.
        /// </summary>
        public static int VerbosityLevel { get; set; }

        public static void LogMessageOnVerbosity(VerbosityLevel p_Verbosity, MessageType p_Severity, string p_Message, params object[] args)
        {
            LogMessageOnVerbosity((int)p_Verbosity, p_Severity, p_Message, args);
        }

        public static void LogMessageOnVerbosity(int p_Verbosity, MessageType p_Severity, string p_Message, params object[] args)
        {
            // Example: with VerbosityLevel at 2, messages at levels 1 and 2 are written and a
            // level 3 message is dropped; at the default of 0, every level from 1 up is dropped.
            if (VerbosityLevel >= p_Verbosity)
                LogMessage(p_Severity, p_Message, args);
        }

        public static void LogMessage(MessageType p_Severity, string p_Message, params object[] args)
        {
            FileStream logfile = null;
            StreamWriter logstream = null;
            StringBuilder message = new StringBuilder();

            try
            {
                // Without arguments the message is plain text that may hold braces.
                string text = args.Length == 0 ? p_Message : string.Format(p_Message, args);
                Console.WriteLine(text);

                // OpenOrCreate starts writing at offset 0, hence the seek to the end below;
                // FileShare.Read lets other processes read the log while it is open.
                logfile = File.Open(LogFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
                logstream = new StreamWriter(logfile);
                logstream.BaseStream.Seek(0, SeekOrigin.End);

                //Log Message Format: Date & Time Separator Severity Separator Message - Lang agnostic
                message.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                message.Append(" : ");
                message.Append(p_Severity.ToString());
                message.Append(" : ");
                message.Append(text);

                logstream.WriteLine(message.ToString());
                logstream.Flush();
            }
            finally
            {
                // Closing the writer also closes the file stream; any exception from formatting or
                // file access still reaches the caller after this cleanup.
                if (logstream != null)
                {
                    logstream.Close();
                }
            }
        }

        static string m_LogFilePath = null;
    }
}
