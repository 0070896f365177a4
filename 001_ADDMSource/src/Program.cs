/*
 * Runs a command-line import that reads settings and can fetch XML query results from a remote
 * server, stage them as local files and bulk-copy them into SQL Server tables. Main drives the
 * sequence: LogStart, Settings.Create, a "running" state write, an optional version probe, then
 * for each mapping a download step and an import step with retries, and finally a "success" or
 * "failed" state write. The Settings* classes turn XML elements into values filled with defaults,
 * and SettingsStaging's method decides which of the query, download, file-import and database
 * steps run. XmlResponseValidator offers stream helpers that check whether a response parses as
 * XML and skip leading bytes before the first '<'.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace ADDMSource
{

    /// <summary>
    /// Helpers that depend on Seek or Position, so they need a seekable stream; a non-seekable one
    /// makes the stream itself throw.
    /// </summary>
    public class XmlResponseValidator : IXmlResponseValidator
    {
        /// <summary>
        /// Scans forward one byte at a time for the first '&lt;' and leaves the stream positioned
        /// on it, so leading bytes before the markup are skipped; reaching the end first logs an
        /// error and throws UnrepairableXmlException. Returns the same stream instance it was
        /// given.
        /// </summary>
        public Stream ValidateAndFixXml(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream cannot be null in ValidateAndFixXml");
            //make sure we are at the beginning of the stream
             stream.Seek(0L, System.IO.SeekOrigin.Begin);

             byte markupStart = Convert.ToByte('<');
             // The BufferedStream reads ahead of the byte it returns, so only
             // bufferedStream.Position counts the bytes actually consumed. It is left undisposed
             // because disposing a BufferedStream also closes the stream it wraps, which the
             // caller still needs.
             BufferedStream bufferedStream = new BufferedStream(stream);
             // Worked example: for bytes 'ab<?xml', the loop reads 'a', 'b' and '<' and stops at
             // Position 3, and the seek below then moves to 3 - 1 = 2, the index of '<'.
             int intRead;
             do
             {
                 intRead = bufferedStream.ReadByte();
                 if (intRead < 0)
                 {
                     Logger.LogMessage(MessageType.Error, "Detected bad xml in response, unable to fix it.");
                     throw new UnrepairableXmlException("Detected invalid response xml, but repair attempt failed.");
                 }
             } while (intRead != markupStart);

             // put us at the start of the stream. If I reset to 0, I will lose the <?xml version="1.0" encoding="utf-8"?>
             stream.Seek(bufferedStream.Position == 0L ? 0L : bufferedStream.Position - 1L, SeekOrigin.Begin);

            return stream;
        }
        /// <summary>
        /// Reads everything from the current position to the end as text and tries to parse it with
        /// XmlDocument. Any exception, not only a parse error, yields false after a warning that
        /// includes the whole text. The helper restores the position, so the stream can still be
        /// fixed or parsed afterwards.
        /// </summary>
        public bool IsXmlValid(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream cannot be null in IsXmlValid");
            // Starts as empty so the warning can still be formatted if reading the stream itself
            // throws.
            string xml = string.Empty;
            XmlDocument doc = new XmlDocument();
            try
            {
                xml = ConvertStreamToStringFromCurrentPosition(stream);
                doc.LoadXml(xml);
                Logger.LogMessage(MessageType.Informational, "Xml in response is valid.");
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogMessage(MessageType.Warning, "Detected bad xml in response - {0}. Error: {1}", xml,ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Encodes the string as UTF-8 without a byte order mark and wraps the bytes in a new
        /// MemoryStream at position 0, which suits the seek-based helpers in this class.
        /// </summary>
        public Stream ConvertStringToStream(string str)
        {
            if (str == null) throw new ArgumentNullException("str cannot be null in ConvertStreamToString");
            // currently the only supported encoding is utf-8. * may be encountered in requests because of a wildcard character, but we shouldnt encounter that in xml
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
            return new MemoryStream(bytes);
        }

        /// <summary>
        /// Saves the position, reads to the end with a StreamReader (which honours a byte order
        /// mark and otherwise decodes as UTF-8), then seeks back, so the call does not consume the
        /// stream. The reader is not disposed because that would close the stream.
        /// </summary>
        public string ConvertStreamToStringFromCurrentPosition(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream cannot be null in ConvertStreamToString");
            long savedPosition = stream.Position;
            // currently the only supported encoding is utf-8. * may be encountered in requests because of a wildcard character, but we shouldnt encounter that in xml
            StreamReader reader = new StreamReader(stream);
            string text = reader.ReadToEnd();
            stream.Seek(savedPosition, SeekOrigin.Begin);
            return text;
        }
    }

	/// <summary>
	/// Thrown by ValidateAndFixXml when no '&lt;' remains in the stream.
	/// </summary>
	public class UnrepairableXmlException : Exception
	{
		public UnrepairableXmlException(string message) : base(message) { }
	}

	class Program
	{
		// Public so that the unit tests can access it
		public static Int64 DoBulkCopy(DbConnection p_Connection, IDataReader p_DataReader, string p_TableName)
		{
			// Stays 0 for connections that are not SqlConnection, because only that branch copies
			// anything.
			Int64 bulkCopyRows = 0;

			if (p_Connection is SqlConnection)
			{
				bool checkConstraints = false;
				bool keepIdentity = false;
				// Both flags are fixed to false, so the options resolve to KeepNulls |
				// FireTriggers: source nulls are written as null instead of column defaults, and
				// insert triggers on the target table run.
				SqlBulkCopyOptions copyOptions = (keepIdentity ? SqlBulkCopyOptions.KeepIdentity : 0) |
												 (checkConstraints ? SqlBulkCopyOptions.CheckConstraints : 0) |
												 SqlBulkCopyOptions.KeepNulls | SqlBulkCopyOptions.FireTriggers;

				// With a null external transaction, batches already sent before a failure are not
				// rolled back by this method.
				using (SqlBulkCopy bulkCopy = new SqlBulkCopy((SqlConnection)p_Connection, copyOptions, null))
				{
					try
					{
						bulkCopy.BatchSize = 10000;
						// The timeout is in seconds, so 3600 allows one hour for each copy.
						bulkCopy.BulkCopyTimeout = 3600;
						bulkCopy.DestinationTableName = p_TableName;
						// NotifyAfter = 1 raises SqlRowsCopied after every row, and the handler
						// keeps the running RowsCopied total, so bulkCopyRows holds the number of
						// rows written when WriteToServer returns, or 0 for an empty reader.
						bulkCopy.NotifyAfter = 1;
						bulkCopy.SqlRowsCopied += (sender, e) => bulkCopyRows = e.RowsCopied;
						bulkCopy.WriteToServer(p_DataReader);

						bulkCopy.Close();
					}
					catch (Exception ex)
					{
						// Logs which table failed and rethrows, so Main's retry check sees the
						// original exception type.
						Logger.LogMessage(MessageType.Error, ADDMSource.Properties.Resources.LogMsgSqlBulkCopyError, p_TableName);
						throw ex;
					}
				}
			}

			return bulkCopyRows;
		}

		/// <summary>
		/// Wraps each dot-separated part of the name in brackets, trimming brackets already at its
		/// ends and doubling inner ']'. Example: 'dbo.[My]Table' splits into 'dbo' and '[My]Table';
		/// the second part trims to 'My]Table' and doubles to 'My]]Table', giving
		/// '[dbo].[My]]Table]'. A null or empty name is returned unchanged.
		/// </summary>
		private static string QuoteTableName(string p_TableName)
		{
			if (string.IsNullOrEmpty(p_TableName))
				return p_TableName;

			string[] parts = p_TableName.Split('.');
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = "[" + parts[i].Trim('[', ']').Replace("]", "]]") + "]";
			}
			return String.Join(".", parts);
		}

		/// <summary>
		/// Empties the target table with TRUNCATE before a non-append import. SQL Server refuses
		/// TRUNCATE on a table referenced by a foreign key; such an error is logged and rethrown,
		/// which fails the mapping without a retry.
		/// </summary>
		private static void DoTableDelete(DbConnection p_Connection, string p_TableName)
		{
			try
			{
				DbCommand command = p_Connection.CreateCommand();
				command.CommandType = CommandType.Text;
				command.CommandText = String.Format("TRUNCATE TABLE {0}", QuoteTableName(p_TableName));
				command.ExecuteNonQuery();

				Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgDatabaseRemoveComplete, p_TableName);
			}
			catch (Exception ex)
			{
				Logger.LogMessage(MessageType.Error, ADDMSource.Properties.Resources.LogMsgDatabaseRemoveError, p_TableName, ex.Message);
				throw ex;
			}
		}

		/// <summary>
		/// Calls the stored procedure with a property name and value. Every exception is caught and
		/// only logged as a warning, so a failed write never stops the import.
		/// </summary>
		private static void SetADDMStagingDatabaseConfiguration(DbConnection p_Connection, string p_Property, string p_Value)
		{
			try
			{
				DbCommand command = p_Connection.CreateCommand();
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "dbo.SetADDMStagingDatabaseConfiguration";
				command.Parameters.Add(new SqlParameter("@Property", p_Property));
				command.Parameters.Add(new SqlParameter("@Value", p_Value));
				command.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				Logger.LogMessage(MessageType.Warning, ADDMSource.Properties.Resources.LogMsgSetADDMStagingDatabaseConfigurationWarning, p_Property, p_Value, ex.Message);
			}
		}

		/// <summary>
		/// Writes the StagingState property only for methods that include a database step, and
		/// returns whether it did so. Main uses the result to decide whether a "failed" state may
		/// be written later. Errors opening the connection are not caught here and reach the
		/// caller.
		/// </summary>
		private static bool SetADDMStagingState(Settings p_Settings, string p_State)
		{
			bool stateUpdated = false;
			if (p_Settings.staging.doDatabase)
			{
				using (SqlConnection connection = new SqlConnection(p_Settings.database.connectionString))
				{
					connection.Open();

					SetADDMStagingDatabaseConfiguration(connection, "StagingState", p_State);

					stateUpdated = true;
				}
			}
			return stateUpdated;
		}

		/// <summary>
		/// Picks the log message by exception type; the first matching type wins, and anything
		/// unmatched is logged whole through the catch-all message.
		/// </summary>
		private static void DisplayImportException(Exception ex)
		{
			if (ex is ADDMDataException)
			{
				Logger.LogMessage(MessageType.Error, ADDMSource.Properties.Resources.LogMsgADDMQueryException, ex.Message);
			}
			else if (ex is DbException)
			{
				Logger.LogMessage(MessageType.Error, ADDMSource.Properties.Resources.LogMsgErrorSQL);
				Logger.LogMessage(MessageType.Error, ADDMSource.Properties.Resources.LogMsgExceptionSQL, ((DbException)ex).ErrorCode, ex.Message);
			}
			else if (ex is WebException)
			{
				WebException wex = (WebException)ex;
				if (wex.Response == null)
				{
					Logger.LogMessage(MessageType.Error, ADDMSource.Properties.Resources.LogMsgExceptionWeb, ex.Message);
				}
				else
				{
					string hostname = (wex.Response.ResponseUri != null && wex.Response.ResponseUri.Host != null ? wex.Response.ResponseUri.Host : "*unknown*");
					Logger.LogMessage(MessageType.Error, ADDMSource.Properties.Resources.LogMsgExceptionResponseWeb, hostname, ex.Message);
					// The cast treats the response as HTTP; an Unauthorized (401) status adds a
					// further message about the credentials.
					if (((HttpWebResponse)wex.Response).StatusCode == HttpStatusCode.Unauthorized)
					{
						Logger.LogMessage(MessageType.Error, ADDMSource.Properties.Resources.LogMsgExceptionResponseWebPassword);
					}
				}
			}
			else if (ex is XmlException)
			{
                Logger.LogMessage(MessageType.Error, ADDMSource.Properties.Resources.LogMsgExceptionXML, ex.Message);
				if( ((XmlException)ex).LineNumber == 1 && ((XmlException)ex).LinePosition == 1)
                {
                    Logger.LogMessage(MessageType.Error, ADDMSource.Properties.Resources.LogMsgExceptionXMLStart);
                }
            }
			else
			{
				Logger.LogMessage(MessageType.Error, ADDMSource.Properties.Resources.LogMsgExceptionImport, ex);
			}
		}

		/// <summary>
		/// Only I/O and web errors count as transient. Database, XML, query and all other errors
		/// end the mapping's retries at once.
		/// </summary>
		private static bool ExceptionAllowsRetry(Exception ex)
		{
			if (ex is IOException || ex is WebException)
				return true;
			return false;
		}

		/// <summary>
		/// Prints a T-SQL script to the console that drops and recreates one table per mapping,
		/// turning each column's .NET type name into a SQL type, and adds an index on HostKey.
		/// Example: a System.String column with DataSize 50 prints 'nvarchar(50)', and System.Int64
		/// prints 'bigint'.
		/// </summary>
		private static void GenerateSQLSchema(Settings settings)
		{
			foreach (SettingsMapping mapping in settings.mappings)
			{
				Console.Write("IF OBJECT_ID('dbo.{0}') IS NOT NULL\n\tDROP TABLE dbo.{0}\n", mapping.tableName);
				Console.Write("CREATE TABLE dbo.{0}\n(\n", mapping.tableName);

				foreach (ADDMColumnDefinition column in mapping.columns)
				{
					Console.Write("\t{0} ", column.FieldDest);
					if (column.DataType == "System.String")
						Console.Write("nvarchar({0})", column.DataSize);
					else if (column.DataType == "System.Int16")
						Console.Write("smallint");
					else if (column.DataType == "System.Int32")
						Console.Write("int");
					else if (column.DataType == "System.Int64")
						Console.Write("bigint");
					else if (column.DataType == "System.Double")
						Console.Write("float");
					else if (column.DataType == "System.DateTime")
						Console.Write("datetime");
					else
						Console.Write("***UNKNOWN***");
					Console.Write(",\n");
				}
				Console.Write(")\n");
				Console.Write("CREATE INDEX IX_{0}_{1} ON dbo.{0}({1})\n", mapping.tableName, "HostKey");
				Console.Write("\n");
			}
		}

		private static void LogStart(string[] args)
		{
			DateTime now = DateTime.Now;

			Assembly assembly = Assembly.GetExecutingAssembly();
			var assemblyProductAttribute = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false).Cast<AssemblyProductAttribute>().FirstOrDefault();
			var assemblyCopyrightAttribute = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false).Cast<AssemblyCopyrightAttribute>().FirstOrDefault();
			var assemblyVersion = assembly.GetName().Version;

			Logger.LogMessage(MessageType.Informational, "===========================================================================");
			Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgCommandLine, Settings.commandLineString(args));
			Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgStartDateTime, now.ToLongDateString(), now.ToLongTimeString());
			Logger.LogMessage(MessageType.Informational, assemblyProductAttribute.Product);
			Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgVersion, assemblyVersion.Major, assemblyVersion.Minor, assemblyVersion.Revision);
			Logger.LogMessage(MessageType.Informational, assemblyCopyrightAttribute.Copyright);
			Logger.LogNewLine();
		}

		/// <summary>
		/// Returns the process exit status: 0 on success, 1 on a failure, or the status
		/// Settings.Create reports when it returns no settings. Each phase runs only while status
		/// is still 0, so the first failure skips the later phases but the final logging still
		/// runs.
		/// </summary>
		private static int Main(string[] args)
		{
			int status = 0;
			Settings settings = null;

			string addmVersion = "";

			Stopwatch sw;

			// Set only when the "running" state was actually written, so "failed" is written only
			// for runs that first recorded "running".
			bool startTrackable = false;

			try
			{
				LogStart(args);
				int settingsStatus;
				settings = Settings.Create(args, out settingsStatus);
                // A null result passes its status out, and that status becomes the exit code.
                if (settings == null)
                {
                    status = settingsStatus;
                }
                else 
                {
                    startTrackable = SetADDMStagingState(settings, "running");
                }
			}
			catch (Exception ex)
			{
				DisplayImportException(ex);
				status = 1;
			}

			// The version is probed only for methods that contact the server; for PRESTAGED the
			// run goes straight to the mappings.
			if (status == 0 && settings.staging.doADDMQuery)
			{
				try
				{
					addmVersion = ADDMDataReader.ADDMServerVersion(settings.server.protocol, settings.server.address, settings.server.username, settings.server.password, settings.server.timeout, settings.server.httpsCheckServerCertificate);
					Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgADDMVersion, addmVersion);
				}
				catch (ADDMDataException)
				{
					// A query error while probing falls back to a fixed version string and does
					// not fail the run, while any other error, such as a WebException, sets status
					// 1.
					addmVersion = "8.3";
					Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgUnknownADDMVersion);
				}
				catch (Exception ex)
				{
					DisplayImportException(ex);
					status = 1;
				}
			}

			// Started here, so the reported total time leaves out settings parsing and the version
			// probe.
			sw = Stopwatch.StartNew();
			if (status == 0)
			{
				Logger.LogNewLine();
				foreach (SettingsMapping mapping in settings.mappings)
				{
					// Non-append tables are truncated before each import, so a retry starts clean.
					// An append mapping gets a single attempt, because a retry could insert its
					// rows a second time. The others get the server's attempt count, which is at
					// least 1.
					int numberOfTries = (mapping.append ? 1 : settings.server.maximumAttemptsPerMapping);
					bool mappingComplete = false;
					while (!mappingComplete && numberOfTries > 0)
					{
						// Decremented before the attempt, so the value logged after a failure is
						// the number of attempts left. Example: with 3 attempts, a first
						// WebException leaves 2 and logs that count; a third failure leaves 0 and
						// sets status 1.
						numberOfTries--;

						Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgImportedStart, mapping.description);
						Stopwatch mappingSw = Stopwatch.StartNew();

						// Joins the staging path and the mapping's filename with '/', which
						// Windows file APIs also accept as a separator.
						string stagedFilePath = settings.staging.path + "/" + mapping.filename;

						// Download and stage the source data locally
						if (settings.staging.doADDMDownload)
						{
							if (!Directory.Exists(settings.staging.path))
							{
								Directory.CreateDirectory(settings.staging.path);
							}

							try
							{
								// Stage the file
								using (
									Stream sourceStream = ADDMDataReader.HTTPStream(settings.server.protocol,
										settings.server.address, settings.server.username, settings.server.password,
										settings.server.timeout, mapping.query, settings.server.httpsCheckServerCertificate))
								{
                                    using (Stream stagingFile = File.Create(stagedFilePath))
                                    {
                                        // Both using blocks close before mappingComplete is set,
                                        // so an error while closing the file or the source still
                                        // counts as a failed attempt.
                                        sourceStream.CopyTo(stagingFile);
                                    }
                                    Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgStagedFileComplete, stagedFilePath);
									Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgStagedADDMBytes, sourceStream.Position);
								}
								mappingComplete = true;
							}
							catch (Exception ex)
							{
								DisplayImportException(ex);
								Logger.LogMessage(MessageType.Error, ADDMSource.Properties.Resources.LogMsgStagedFileException, stagedFilePath);
								// A non-retryable error drops the remaining tries to 0, so the
								// loop ends and status becomes 1.
								if (!ExceptionAllowsRetry(ex))
									numberOfTries = 0;    // Don't bother retrying with this type of exception

								if (numberOfTries == 0)
								{
									status = 1;
								}
								else
								{
									Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.AttemptsRemaining, numberOfTries);
								}

								// Left false so the database step below is skipped after this
								// failed download.
								mappingComplete = false;
							}
						}

						// Import the staged data into the database, once its download (if any) succeeded
						if (status == 0 && settings.staging.doDatabase && (mappingComplete || !settings.staging.doADDMDownload))
						{
							// The import runs after a successful download in the same pass, or
							// alone when the method has no download step. For STAGE, which
							// downloads but has no database step, the download's success by itself
							// ends the loop.
							try
							{
								// For a file import, a missing staged file only logs a warning and
								// still marks the mapping complete, so the run can succeed without
								// loading that table.
								if (settings.staging.doFileImport && !File.Exists(stagedFilePath))
								{
									Logger.LogMessage(MessageType.Warning, ADDMSource.Properties.Resources.LogMsgMissingStagedFile, stagedFilePath);
								}
								else
								{
									ADDMDataReader dataReader = null;
									if (settings.staging.doFileImport)
									{
										// Columns are keyed by their source field name.
										// ToDictionary throws if two columns share a FieldSrc, and
										// that error fails the mapping without a retry.
										dataReader = new ADDMDataReader(stagedFilePath, mapping.columns.ToDictionary(x => x.FieldSrc));
									}
									else
									{
										// Without a file import (STREAM) the reader pulls directly
										// from the server, so a network error surfaces during the
										// bulk copy and may be retried.
										dataReader = new ADDMDataReader(settings.server.protocol, settings.server.address, settings.server.username, settings.server.password, settings.server.timeout, mapping.query, settings.server.httpsCheckServerCertificate, mapping.columns.ToDictionary(x => x.FieldSrc));
									}

									using (dataReader)
									{
										Int64 bulkCopyRows = 0;
										using (SqlConnection connection = new SqlConnection(settings.database.connectionString))
										{
											connection.Open();
											// Truncate and copy share one connection. A copy that
											// fails after the truncate can leave the table empty
											// or partly filled until a later attempt succeeds.
											if (!mapping.append)
											{
												DoTableDelete(connection, mapping.tableName);
											}
											bulkCopyRows = DoBulkCopy(connection, dataReader, mapping.tableName);
											// Records the copied row count under a property named
											// after the table, through the same configuration
											// procedure.
											SetADDMStagingDatabaseConfiguration(connection, mapping.tableName, bulkCopyRows.ToString());
										}
										if (settings.staging.doFileImport)
										{
											Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgImportedComplete, bulkCopyRows, mapping.tableName, stagedFilePath);
											Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgStagedFileBytes, dataReader.BytesRead);
										}
										else
										{
											Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgStreamedComplete, bulkCopyRows, mapping.tableName);
											Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgStagedADDMBytes, dataReader.BytesRead);
										}
									}
								}
								mappingComplete = true;
							}
							catch (Exception ex)
							{
								DisplayImportException(ex);

								if (!ExceptionAllowsRetry(ex))
									numberOfTries = 0;    // Don't bother retrying with this type of exception

								if (numberOfTries == 0)
								{
									status = 1;
								}
								else
								{
									Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.AttemptsRemaining, numberOfTries);
								}

								mappingComplete = false;
							}
						}

						// Logged after every attempt, whether it succeeded or not, in seconds with
						// millisecond precision.
						Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgImportTime, (float)mappingSw.ElapsedMilliseconds / 1000.0);
					}

					// The first mapping that runs out of tries stops all the mappings after it.
					if (status != 0) break;
				}
			}

			if (status == 0)
			{
				// Reached only when every mapping finished; SetADDMStagingState itself skips the
				// write for methods without a database step.
				SetADDMStagingState(settings, "success");

				// This runs only on success with a database, after the "success" state is written.
				if (settings.staging.doDatabase)
					SetADDMImportSoftwareKeyOption(settings);

				Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgCompletedSuccess);
				Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgCompletedSuccessTime, (float)sw.ElapsedMilliseconds / 1000.0);
			}
			else if (status != -1) // -1 = Help was displayed
			{
				// Only a run that recorded "running" is moved to "failed".
				if (startTrackable)
				{
					SetADDMStagingState(settings, "failed");
				}

				Logger.LogMessage(MessageType.Error, ADDMSource.Properties.Resources.LogMsgCompletedFailed, status);
				Logger.LogMessage(MessageType.Informational, ADDMSource.Properties.Resources.LogMsgCompletedFailedTime, (float)sw.ElapsedMilliseconds / 1000.0);
			}

			return status;
		}

		/// <summary>
		/// Stores ImportSoftwareKey as "1" or "0" through the configuration procedure, on its own
		/// connection.
		/// </summary>
		private static void SetADDMImportSoftwareKeyOption(Settings settings)
		{
			using (SqlConnection connection = new SqlConnection(settings.database.connectionString))
			{
				connection.Open();
				SetADDMStagingDatabaseConfiguration(connection, "ImportSoftwareKey", settings.ImportSoftwareKey ? "1" : "0");
			}
		}
	}

	/// <summary>
	/// Reads the server connection values from the element's attributes, using defaults when an
	/// attribute or the whole element is missing.
	/// </summary>
	class SettingsServer
	{
		public SettingsServer(XElement node)
		{
			if (node != null)
			{
				protocol = Settings.getStringAttribute(node, "protocol", "http");
				address = Settings.getStringAttribute(node, "address", "");
				username = Settings.getStringAttribute(node, "username", "");
				password = Settings.getStringAttribute(node, "password", "");
				httpsCheckServerCertificate = Settings.getBoolAttribute(node, "https-check-server-certificate", true);
				timeout = Settings.getIntAttribute(node, "timeout", 180);
				// Clamped to at least 1 so each mapping gets one attempt; for example,
				// attempts="0" or attempts="-2" becomes 1.
				maximumAttemptsPerMapping = Math.Max(1, Settings.getIntAttribute(node, "attempts", 1));
			}
			else
			{
				// Without the element, address, username and password stay null rather than the
				// empty strings the attribute defaults would give.
				timeout = 180;
				httpsCheckServerCertificate = true;
				protocol = "http";
				maximumAttemptsPerMapping = 1;
			}
		}

		public string protocol { get; set; }
		public string address { get; set; }
		public string username { get; set; }
		public string password { get; set; }
		public bool httpsCheckServerCertificate { get; set; }
		public int timeout { get; set; }
		public int maximumAttemptsPerMapping { get; set; }
	}

	class SettingsDatabase
	{
		public SettingsDatabase(XElement node)
		{
			if (node != null)
			{
				// When the element exists, the attribute is required: a missing attribute makes
				// Attribute return null, and .Value then throws NullReferenceException. Without
				// the element, connectionString stays null.
				connectionString = node.Attribute("connection-string").Value;
			}
		}

		public string connectionString { get; set; }
	}

	class SettingsStaging
	{
		/// <summary>
		/// The methods combine the steps as follows: STAGE queries and downloads only; PRESTAGED
		/// imports an existing file into the database; STAGED downloads and then imports the file;
		/// STREAM queries and imports directly.
		/// </summary>
		public enum Methods { STAGE, PRESTAGED, STAGED, STREAM };

		/// <summary>
		/// The match is case-sensitive, and an unrecognised string leaves method unchanged. Because
		/// the property starts at STAGE, the enum's first value, an unknown method attribute
		/// results in STAGE.
		/// </summary>
		public void setMethod(string m)
		{
			switch (m)
			{
				case "stage": method = Methods.STAGE; break;
				case "prestaged": method = Methods.PRESTAGED; break;
				case "staged": method = Methods.STAGED; break;
				case "stream": method = Methods.STREAM; break;
			}
		}

		public SettingsStaging(XElement node)
		{
			if (node != null)
			{
				path = Settings.getStringAttribute(node, "path", ".");
				setMethod(Settings.getStringAttribute(node, "method", "stream"));
			}
			else
			{
				path = ".";
				method = Methods.STREAM;
			}
		}

		/// <summary>
		/// True for each method that contacts the server, which is every method except PRESTAGED.
		/// </summary>
		public bool doADDMQuery
		{
			get { return (method == Methods.STAGE || method == Methods.STAGED || method == Methods.STREAM); }
		}

		public bool doDatabase
		{
			get { return (method == Methods.PRESTAGED || method == Methods.STAGED || method == Methods.STREAM); }
		}

		public bool doADDMDownload
		{
			get { return (method == Methods.STAGE || method == Methods.STAGED); }
		}

		public bool doFileImport
		{
			get { return (method == Methods.PRESTAGED || method == Methods.STAGED); }
		}

		public string path { get; set; }

		public Methods method { get; set; }
	}

	/// <summary>
	/// Builds one mapping from its element: the description attribute, optional query and table
	/// children, and every column descendant. A missing description, or a missing filename or
	/// db-name on an existing table element, throws NullReferenceException. data-size must parse as
	/// an integer.
	/// </summary>
	class SettingsMapping
	{
		public SettingsMapping(XElement node)
		{
			if (node != null)
			{
				description = node.Attribute("description").Value;
				XElement queryElement = Settings.getElement(node, "query");
				if (queryElement != null)
				{
					query = queryElement.Value;
				}
				XElement tableElement = Settings.getElement(node, "table");
				if (tableElement != null)
				{
					filename = tableElement.Attribute("filename").Value;
					tableName = tableElement.Attribute("db-name").Value;
					append = Settings.getBoolAttribute(tableElement, "append", false);
				}

				columns = new List<ADDMColumnDefinition>();
				// Descendants finds column elements at any depth, not only direct children, and
				// yields them in document order, which sets the order of the columns list.
				IEnumerable<XElement> columnElements = from el in node.Descendants() where el.Name == "column" select el;
				foreach (XElement columnElement in columnElements)
				{
					columns.Add(new ADDMColumnDefinition(
						columnElement.Attribute("src").Value,
						columnElement.Attribute("dest").Value,
						Int32.Parse(columnElement.Attribute("data-size").Value),
						columnElement.Attribute("data-type").Value
						)
					);
				}
			}
		}

		public string description { get; set; }
		public string query { get; set; }
		public string filename { get; set; }
		public string tableName { get; set; }
		public bool append { get; set; }
		/// <summary>
		/// Stays null when the mapping is built from a null element, whereas a real element always
		/// gets a list, possibly empty.
		/// </summary>
		public List<ADDMColumnDefinition> columns;
	};
}
