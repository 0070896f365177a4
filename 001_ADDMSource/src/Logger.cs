using System;
using System.IO;
using System.Text;

namespace ADDMSource
{
    public static class Logger
    {
        /// <summary>
        /// The default path is taken from the current directory at first use. The rollover check
        /// runs only when the path is first resolved or set, not on every write, so the file can
        /// grow past the limit within one run.
        /// </summary>
        public static string LogFilePath
        {
            get
            {
                //default to BrivirenADDM.log in the current directory
                if (string.IsNullOrEmpty(m_LogFilePath))
                {
                    m_LogFilePath = Path.Combine(Environment.CurrentDirectory, "BrivirenADDM.log");
                    LogRolloverCheck(m_LogFilePath, m_MaxLogFileSize);
                }

                return m_LogFilePath;
            }
            set 
            { 
                m_LogFilePath = value;
                LogRolloverCheck(m_LogFilePath, m_MaxLogFileSize);
            }
        }

        /// <summary>
        /// Sets the verbosity level of the logger, between 0 and 5.
        /// Equates to Severity levels of 5-VerbosityLevel (i.e. 5 is most severe, 0 is most verbose).
        /// </summary>
        public static int VerbosityLevel { get; set; }

        /// <summary>
        /// Inner exceptions are logged as separate entries, outermost first.
        /// </summary>
        public static void LogMessage(MessageType p_Severity, Exception p_Exception)
        {
            LogMessage(p_Severity, "{0}\n{1}", p_Exception.Message, p_Exception.StackTrace);
            if (p_Exception.InnerException != null)
                LogMessage(p_Severity, p_Exception.InnerException);
        }

        public static void LogNewLine()
        {
            LogMessage(MessageType.Informational, "");
        }

        /// <summary>
        /// p_Message is always used as a format string, so literal braces must be doubled even when
        /// no args are passed. Failures opening or writing the file propagate to the caller.
        /// </summary>
        public static void LogMessage(MessageType p_Severity, string p_Message, params object[] args)
        {
            FileStream logfile = null;
            StreamWriter logstream = null;
            StringBuilder message = new StringBuilder();

            try
            {
                Console.WriteLine(p_Message, args);

                logfile = File.Open(LogFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
                logstream = new StreamWriter(logfile);
                // OpenOrCreate does not append, so seeking to the end makes each message extend
                // the file instead of overwriting its start.
                logstream.BaseStream.Seek(0, SeekOrigin.End);

                //Log Message Format: Date & Time Separator Severity Separator Message - Lang agnostic
                message.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                message.Append(" : ");
                // The resource key is "LoggerMessageType_" plus the enum name; when it is missing,
                // the enum name itself is the title.
                string messageTitle = Properties.Resources.ResourceManager.GetString("LoggerMessageType_" + p_Severity);
                if (string.IsNullOrEmpty(messageTitle))
                    messageTitle = p_Severity.ToString();
                message.Append(messageTitle);
                message.Append(" : ");
                message.AppendFormat(p_Message, args);

                logstream.WriteLine(message.ToString());
                logstream.Flush();
            }
            finally
            {
                if (logstream != null)
                {
                    // Closing the writer also closes logfile.
                    logstream.Close();
                }
            }
        }

        /// <summary>
        /// Log-rolling functionality
        /// </summary>
        private static void LogRolloverCheck(string p_LogFilePath, long p_MaxLogFileSize)
        {
            try
            {
                //check the file size against the maximum allowed file size
                FileInfo logfile = new FileInfo(p_LogFilePath);
                // A missing file makes FileInfo.Length throw, which the catch treats as no
                // rollover. A file over 10,000,000 bytes is renamed to the .old name, replacing
                // any earlier one, so only one old file is kept.
                if (logfile.Length <= p_MaxLogFileSize)
                    return; //no rollover required

                //define names
                var rolloverfile = p_LogFilePath + ".old";

                //delete and rollover (overwriting previous rollover)
                if (File.Exists(rolloverfile))
                    File.Delete(rolloverfile);
                File.Move(p_LogFilePath, rolloverfile);
            }
            catch
            {
                //don't let logging issues prevent the importer from continuing
            }
        }

        static string m_LogFilePath = null;
        static long m_MaxLogFileSize = 10000000;
    }
}
