using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Welrotec.Compliance.Importer.DDMIAgent
{
	/// <summary>
	/// Provides logging functionality.
	/// </summary>
	public static class Logger
	{
		private static string m_LogFilePath;
		private static int m_LoggingLevel;
		public static int LoggingLevel 
		{
			get { return m_LoggingLevel; }
			set { m_LoggingLevel = value; }
		}

		

		/// <summary>
		/// Defines the path to the log file.
		/// </summary>
		public static string LogFilePath
		{
			get
			{
				// Defaults to the current working directory, not the executable's folder.
				if (string.IsNullOrEmpty(m_LogFilePath)) { m_LogFilePath = Path.Combine(Environment.CurrentDirectory, "DDMIAgent.log"); }
				return m_LogFilePath;
			}
		}

		/// <summary>
		/// Logs an exception and its inner exceptions
		/// </summary>
		/// <param name="p_Exception">Exception to log.</param>
		public static void LogMessage(MessageType p_Severity, Exception p_Exception)
		{
			LogMessage(p_Severity, "{0}\n{1}", p_Exception.Message, p_Exception.StackTrace);
			if (p_Exception.InnerException != null) { LogMessage(p_Severity, p_Exception.InnerException); }
		}

		/// <summary>
		/// Logs a message.
		/// </summary>
		/// <param name="p_Message">Template of message to log.</param>
		/// <param name="args">Values to format into the message.</param>
		/// <param name="p_Severity">Message severity.</param>
		public static void LogMessage(MessageType p_Severity, string p_Message, params object[] args)
		{
			FileStream fileStream = null;
			StreamWriter stream = null;
			StringBuilder builder = new StringBuilder();

			// Severity is compared as an int with the level, so only values no greater than
			// LoggingLevel are written, and level 0 writes nothing.
			if ((int)p_Severity > m_LoggingLevel) { return; }

			try
			{
				// Locks on the cached path string, which is the same instance on every call once
				// set, so threads writing to the file take turns.
				lock (LogFilePath)
				{
					fileStream = File.Open(LogFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
					stream = new StreamWriter(fileStream);
					// OpenOrCreate starts at offset 0, so the stream seeks to the end to append
					// rather than overwrite.
					stream.BaseStream.Seek(0, SeekOrigin.End);
					builder.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
					builder.Append(" : ");
					builder.Append(Thread.CurrentThread.ManagedThreadId);
					builder.Append(" : ");
					builder.Append(p_Severity.ToString());
					builder.Append(" : ");

					// If no args were provided, treat p_Message as text that could contain formatting characters.
					if (args.Length == 0)
					{
						builder.Append(p_Message);
					}
					// If -- for some reason -- formatting came through, apply it.
					else
					{
						builder.AppendFormat(p_Message, args);
					}

					stream.WriteLine(builder.ToString());
					stream.Flush();
				}
			}
			finally
			{
				// Ensure that the stream is closed in any situation.
				if (stream != null) { stream.Close(); }
			}
		}	
	}
}
