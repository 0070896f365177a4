/*
 * Writes timestamped log lines to a file and echoes each message to the console. Unless set, the
 * log path defaults to a file in the current directory. The size rollover is checked only when the
 * path is first resolved or is assigned, not on every write. Each LogMessage call opens the file,
 * appends one line and closes it, so no handle is held between calls.
 */
using System.IO;
using System.Text;
using System;

namespace Welrotec.Importer.Staging.HPuCMDB
{
    public static class Logger
    {
        private static string m_LogFilePath = null;
        private static long m_MaxLogFileSize = 10000000; // 10MB

        public static string LogFilePath {
            get {
                if (String.IsNullOrEmpty(m_LogFilePath)) {
                    m_LogFilePath = Path.Combine(Environment.CurrentDirectory, "FNMPuCMDB.log");
                    LogRolloverCheck(m_LogFilePath, m_MaxLogFileSize);
                }

                return m_LogFilePath;
            } set {
                m_LogFilePath = value;
                
                LogRolloverCheck(m_LogFilePath, m_MaxLogFileSize);
            }
        }

        public static int VerbosityLevel { get; set; }

        /// <summary>
        /// Logs the message and stack trace as one entry, then recurses into each inner exception,
        /// so a chain gives one entry per level, outermost first.
        /// </summary>
        public static void LogMessage(MessageType p_Severity, Exception p_Exception)
        {
            LogMessage(p_Severity, "{0}\n{1}", p_Exception.Message, p_Exception.StackTrace);

            if (null != p_Exception.InnerException) {
                LogMessage(p_Severity, p_Exception.InnerException);
            }
        }

        /// <summary>
        /// The console gets a blank line, which also ends a line left open by Progress output; the
        /// file gets a line holding only the timestamp and severity.
        /// </summary>
        public static void LogNewLine()
        {
            LogMessage(MessageType.Informational, "");
        }

        public static void LogMessage(MessageType p_Severity, string p_Message, params object[] p_Args)
        {
            FileStream tFileStream = null;
            StreamWriter tSW = null;
            StringBuilder sb = new StringBuilder();

            try
            {
                // Progress moves the cursor back to the start of the line and writes no newline,
                // so successive progress messages overwrite one console line.
                if (p_Severity == MessageType.Progress)
                {
                    Console.Write("\r");
                    Console.Write(p_Message, p_Args);
                }
                else
                {
                    Console.WriteLine(p_Message, p_Args);
                }

                tFileStream = File.Open(LogFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
                tSW = new StreamWriter(tFileStream);

                // Seeking to the current length makes the write append instead of overwriting from
                // the start.
                tSW.BaseStream.Seek(tFileStream.Length, SeekOrigin.Begin);

                sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                sb.Append(" : ");

                // The label is looked up under LoggerMessageType_ plus the enum name and falls
                // back to the enum name when no text is found; the line reads timestamp : label :
                // message.
                string strSeverity = Properties.Resources.ResourceManager.GetString("LoggerMessageType_" + p_Severity.ToString());
                if (string.IsNullOrEmpty(strSeverity))
                {
                    strSeverity = p_Severity.ToString();
                }
                sb.Append(strSeverity);
                sb.Append(" : ");

                sb.AppendFormat(p_Message, p_Args);

                tSW.WriteLine(sb.ToString());
                tSW.Flush();
            }
            finally
            {
                if(tSW != null)
                    tSW.Close();
            }
        }

        /// <summary>
        /// Renames a log larger than the limit to the same path plus .old, replacing any earlier
        /// .old file, so the next write starts a new file. Any exception, such as a missing file
        /// whose length cannot be read, is swallowed.
        /// </summary>
        private static void LogRolloverCheck(string p_LogFilePath, long p_MaxLogFileSize)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(p_LogFilePath);
                if (fileInfo.Length > p_MaxLogFileSize)
                {
                    string toFilePath = p_LogFilePath + ".old";
                    if (File.Exists(toFilePath))
                        File.Delete(toFilePath);

                    File.Move(p_LogFilePath, toFilePath);
                }
            }
            catch
            { }
        }
    }
}
