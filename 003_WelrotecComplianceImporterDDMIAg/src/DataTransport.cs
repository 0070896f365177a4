/*
 * Imports one gzip-compressed inventory file through a single open connection. A setup script runs
 * first. The file is then decompressed and streamed twice through XML readers, with SqlBulkCopy
 * loading #FileInfo and then #StagedInstallerEvidence. Next, dbo.ProcessDDMIInventory is called
 * with per-computer values, and a teardown script runs last. The passes must keep this order
 * because computerInfo is handed to the file-evidence reader and read only afterwards, for the
 * installer reader's Windows flag and the procedure parameters. An exception skips the remaining
 * steps for that file and is logged but not rethrown, so the calling worker moves on to its next
 * file.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using Welrotec.Compliance.Importer.DDMIAgent.Infos;
using Welrotec.Compliance.Importer.DDMIAgent.Logic;
using Welrotec.Compliance.Importer.DDMIAgent.Logic.XMLReaders;
using Welrotec.Compliance.Importer.DDMIAgent.Properties;

namespace Welrotec.Compliance.Importer.DDMIAgent
{
	/// <summary>
	/// Handles transport of data from XSF to the target database.
	/// </summary>
	class DataTransport
	{
		/// <summary>
		/// Connection string to target database.
		/// </summary>
		private string m_DatabaseConnectionString;

		/// <summary>
		/// Timeout for SQL command execution.
		/// </summary>
		private int m_Timeout;

		/// <summary>
		/// Creates a new instance of the class <see cref="DataTransport"/>
		/// </summary>
		/// <param name="p_ConnectionString">Connection string to target database.</param>
		/// <param name="p_Timeout">Timeout for SQL command execution.</param>
		public DataTransport(string p_ConnectionString, int p_Timeout)
		{
			m_DatabaseConnectionString = p_ConnectionString;
			m_Timeout = p_Timeout;
		}

		/// <summary>
		/// Imports an invetory file into the staging tables.
		/// </summary>
		/// <param name="p_Info">File to import.</param>
		public void ImportInventory(FileInfo p_Info)
		{
			// Initializ ethe computer info data structure.
			var computerInfo = new ComputerInfo();

			// Tables named with # are SQL Server session-local temporary tables, so every step
			// below has to use this one connection; a second connection would not see the staged
			// rows.
			using (SqlConnection connection = new SqlConnection(m_DatabaseConnectionString))
			{
				try
				{
					connection.Open();
					Stopwatch watch = new Stopwatch();

					// Set up the import tables.
					var importSetupCommand = new SqlCommand(Resources.ImportSetup, connection);
					importSetupCommand.ExecuteNonQuery();


					// We do the FileInfo and InstallerFileInfo sections separately as that gives us the potential to
					// limit the number of columns coming in.

					// Load file info.
					SqlBulkCopy importFileInfoCopy = new SqlBulkCopy(connection);
					// The bulk copy timeout is in seconds and comes from the -t option, which is
					// 3600 unless overridden.
					importFileInfoCopy.BulkCopyTimeout = m_Timeout;
					// Mappings go by ordinal: field 0 of the reader goes to Directory, field 1 to
					// Name and so on, so the reader must expose its fields in exactly this order.
					importFileInfoCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(0, "Directory"));
					importFileInfoCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(1, "Name"));
					importFileInfoCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(2, "Size"));
					importFileInfoCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(3, "FileVersion"));
					importFileInfoCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(4, "ProductVersion"));
					importFileInfoCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(5, "ProductName"));
					importFileInfoCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(6, "Company"));
					importFileInfoCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(7, "Description"));
					importFileInfoCopy.DestinationTableName = "#FileInfo";
					
					// The file is opened anew for each pass because the decompressing and XML
					// streams only read forward and cannot be rewound.
					using (var fileStream = p_Info.OpenRead())
					{
						using (var gzip = new GZipStream(fileStream, CompressionMode.Decompress))
						{
							var xmlStream = XmlReader.Create(gzip);

							// Load into staging table.
							var fileEvidenceListXmlReader = new FileEvidenceXMLReader(xmlStream, computerInfo);
							watch.Restart();
							// WriteToServer pulls rows from the reader until it reports no more,
							// and the elapsed time is then logged at Informational level.
							importFileInfoCopy.WriteToServer(fileEvidenceListXmlReader);
							watch.Stop();
							Logger.LogMessage(MessageType.Informational, " - Population of #FileInfo completed in " + watch.ElapsedMilliseconds + " milliseconds");
						}
					}

					// Load installer info.
					importFileInfoCopy = new SqlBulkCopy(connection);
					importFileInfoCopy.BulkCopyTimeout = m_Timeout;
					importFileInfoCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(0, "DisplayName"));
					importFileInfoCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(1, "Version"));
					importFileInfoCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(2, "Publisher"));
					importFileInfoCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(3, "Evidence"));
					importFileInfoCopy.DestinationTableName = "#StagedInstallerEvidence";

					using (var fileStream = p_Info.OpenRead())
					{
						using (var gzip = new GZipStream(fileStream, CompressionMode.Decompress))
						{
							// The installer reader gets true only when the OS name gathered in the
							// first pass is non-null and contains "windows" in any case. For
							// example, "Microsoft Windows 10 Pro" gives true and null gives false.
							var xmlStream = XmlReader.Create(gzip);

							// Load into staging table.
							var installerEvidenceListXmlReader = new InstallerEvidenceXMLReader
							(
								xmlStream,
								computerInfo.OperatingSystem != null && computerInfo.OperatingSystem.ToLower().Contains("windows")
							);
							watch.Restart();
							importFileInfoCopy.WriteToServer(installerEvidenceListXmlReader);
							watch.Stop();
							Logger.LogMessage(MessageType.Informational, " - Population of #StagedInstallerEvidence completed in " + watch.ElapsedMilliseconds + " milliseconds");
						}
					}

					// Calculate disk space properties
					SqlCommand processInventoryComand = new SqlCommand("dbo.ProcessDDMIInventory", connection);
					processInventoryComand.CommandType = CommandType.StoredProcedure;
					// The procedure uses the same -t timeout in seconds as the bulk copies.
					processInventoryComand.CommandTimeout = m_Timeout;
					// String values use the three-argument overload, which trims them and cuts
					// them to the stated length, so a 300-character asset tag arrives as its first
					// 256 characters. Numeric and date values pick the Int, BigInt or DateTime2
					// overload by their static type.
					processInventoryComand.Parameters.Add(CreateSqlParameter("@AssetTag", computerInfo.AssetTag, 256));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@ComputerName", computerInfo.ComputerName, 256));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@DomainQualifiedName", computerInfo.DomainQualifiedName, 100));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@DomainFlatName", computerInfo.DomainFlatName, 30));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@OperatingSystem", computerInfo.OperatingSystem, 128));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@ServicePack", computerInfo.ServicePack, 128));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@NumberOfProcessors", computerInfo.NumberOfProcessors));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@ProcessorType", computerInfo.ProcessorType, 256));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@MaxClockSpeed", computerInfo.MaxClockSpeed));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@NumberOfCores", computerInfo.NumberOfCores));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@NumberOfSockets", computerInfo.NumberOfSockets));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@TotalMemory", computerInfo.TotalMemory));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@ChassisType", computerInfo.ChassisType, 128));
					// Drive count and total disk space are calculated by computerInfo at the
					// moment each parameter is built.
					processInventoryComand.Parameters.Add(CreateSqlParameter("@NumberOfHardDrives", computerInfo.CalculateNumberOfHardDrives()));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@TotalDiskSpace", computerInfo.CalculateTotalDiskSpace()));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@NumberOfNetworkCards", computerInfo.NumberOfNetworkCards));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@NumberOfDisplayAdapters", computerInfo.NumberOfDisplayAdapters));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@Manufacturer", computerInfo.Manufacturer, 128));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@ModelNo", computerInfo.ModelNo, 128));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@SerialNo", computerInfo.SerialNo, 100));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@LastLoggedOnUser", computerInfo.LastLoggedOnUser, 64));
					// InventoryDate goes through the string overload, so it is sent as text of up
					// to 256 characters rather than as a date.
					processInventoryComand.Parameters.Add(CreateSqlParameter("@InventoryDate", computerInfo.InventoryDate, 256));
					// InventorySource later matches the file name and last-write time against
					// InventoryImportDate rows, by case-insensitive name and by date, to skip
					// files that are not newer.
					processInventoryComand.Parameters.Add(CreateSqlParameter("@InventoryFileName", p_Info.Name, 256));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@InventoryFileDate", p_Info.LastWriteTime));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@IPAddresses", computerInfo.GetIPAddressString(), 256));
					processInventoryComand.Parameters.Add(CreateSqlParameter("@MACAddresses", computerInfo.GetMACAddressString(), 256));

					// Execute the procedure that will merge the staging data into the permanent set of tables.
					watch.Restart();
					// The merge starts only after both bulk copies have finished filling the
					// staging tables.
					processInventoryComand.ExecuteNonQuery();
					watch.Stop();
					Logger.LogMessage(MessageType.Informational, " - Execution of ProcessDDMIInventory completed in " + watch.ElapsedMilliseconds + " milliseconds");



					// Clean up the staging tables.
					var importTearDownCommand = new SqlCommand(Resources.ImportTearDown, connection);
					// Teardown is reached only when every earlier step succeeded; an exception
					// jumps to the catch, and this script does not run.
					importTearDownCommand.ExecuteNonQuery();
				}
				catch (Exception ex)
				{
					// Failures are reported on the console with the file name and log path, then
					// logged in detail at Error level, and the method returns normally.
					Console.WriteLine(Resources.ImportInventoryError, p_Info.Name, Logger.LogFilePath);
					Logger.LogMessage(MessageType.Error, "There was an error while processing " + p_Info.Name + ":");
					Logger.LogMessage(MessageType.Error, ex.Message);
					Logger.LogMessage(MessageType.Error, ex.StackTrace);
				}
			}
		}

		/// <summary>
		/// Creates an SqlParameter instance with the correct values set.
		/// </summary>
		/// <param name="p_ParamName">Name of the parameter to set.</param>
		/// <param name="p_value">The value to set.</param>
		/// <param name="p_MaxLength">Maximum size of the string value. (Characters will be truncated.)</param>
		private SqlParameter CreateSqlParameter(string p_ParamName, string p_value, int p_MaxLength)
		{
			// A null string becomes DBNull, so the procedure receives SQL NULL instead of a
			// trimmed value.
			if (p_value == null)
			{
				return new SqlParameter(p_ParamName, DBNull.Value);
			}

			// NVarChar is set without a size. The value is trimmed, then cut to p_MaxLength
			// characters; for example, "  Windows Server  " with 7 gives "Windows".
			var parameter = new SqlParameter(p_ParamName, SqlDbType.NVarChar);
			parameter.Value = StringHelper.TrimAndTruncate(p_value, p_MaxLength);
			return parameter;
		}

		private SqlParameter CreateSqlParameter(string p_ParamName, int p_value)
		{
			var parameter = new SqlParameter(p_ParamName, SqlDbType.Int);
			parameter.Value = p_value;
			return parameter;
		}

		private SqlParameter CreateSqlParameter(string p_ParamName, long p_value)
		{
			var parameter = new SqlParameter(p_ParamName, SqlDbType.BigInt);
			parameter.Value = p_value;
			return parameter;
		}

		/// <summary>
		/// DateTime2 accepts the full range of .NET DateTime values, including dates before 1753
		/// that SQL DateTime would reject.
		/// </summary>
		private SqlParameter CreateSqlParameter(string p_ParamName, DateTime p_value)
		{
			var parameter = new SqlParameter(p_ParamName, SqlDbType.DateTime2);
			parameter.Value = p_value;
			return parameter;
		}
	}
}
