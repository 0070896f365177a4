/*
 * Builds one SQL Server script as text that creates the staging database if it is absent, then
 * recreates a configuration table with its upsert procedure, one table per mapped table from the
 * settings, and five views that reduce link rows to one row per node. Everything is appended to a
 * single StringBuilder through small helpers that must be called in order: StartTable, then
 * TableValue for each column, then EndTable; or StartProcedure, body, EndProcedure; or StartView,
 * body, EndView. Each object is dropped before it is created, so the script can be run again.
 * GenerateFromSettings returns the accumulated text.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Data.Common;
using System.Data.SqlClient;
using Welrotec.Importer.Staging.HPuCMDB.Properties;
using Welrotec.Importer.Staging.HPuCMDB.wrCMDB;

namespace Welrotec.Importer.Staging.HPuCMDB
{
	class GenerateSQLSchema
	{
		/// <summary>
		/// Accumulates the whole script; it is never cleared, so a second GenerateFromSettings call
		/// on the same instance returns the first script followed by the second.
		/// </summary>
		private StringBuilder m_SB = new StringBuilder();

		/// <summary>
		/// Set by StartTable and cleared by the first TableValue, so commas go only between column
		/// definitions.
		/// </summary>
		private bool m_FirstTableValue;

		// ============================================= UTILITY FUNCTIONS =============================================
		private void GO()
		{
			// SQL Server requires CREATE PROCEDURE and CREATE VIEW to open their own batch, so
			// each drop and create step is closed with this separator.
			m_SB.Append("GO\n\n");
		}

		/// <summary>
		/// Every later unqualified dbo name resolves against the database selected here.
		/// </summary>
		private void USE(String database)
		{
			m_SB.AppendFormat("USE {0}\n", database);
			GO();
		}

		// ============================================= TABLES =============================================
		private void DropTable(String table)
		{
			// OBJECT_ID returns NULL when no such table exists, so the drop runs only for an
			// existing table and a rerun replaces it with the new column list.
			m_SB.AppendFormat("IF OBJECT_ID('dbo.{0}') IS NOT NULL\n\tDROP TABLE dbo.{0}\n", table);
			GO();
		}

		/// <summary>
		/// Writes a banner, a PRINT, the drop and the opening "CREATE TABLE dbo.name (" and leaves
		/// the column list open for TableValue until EndTable.
		/// </summary>
		private void StartTable(String table)
		{
			m_SB.AppendFormat("-- ===============================================================\n-- Table: {0}\n-- ===============================================================\n", table);
			m_SB.AppendFormat("PRINT 'Creating table {0}'\n", table);

			// drop the current table
			DropTable(table);

			// create the new table
			m_SB.AppendFormat("CREATE TABLE dbo.{0}\n(\n", table);
			m_FirstTableValue = true;
		}

		private void TableValue(String field, int dataSize, String dataType, bool allowNull = true, String defaultValue = null)
		{
			// comma separte for all but the first
			if (!m_FirstTableValue)
			{
				// For columns Property and Value this yields "\tProperty nvarchar(32) NOT
				// NULL,\n\tValue nvarchar(256) NOT NULL", with no comma after the last column.
				m_SB.Append(",\n");
			}

			// append the field
			m_SB.AppendFormat("\t{0} ", field);
			// dataType is a .NET type name compared exactly, so "System.String" matches but
			// "string" does not.
			if (dataType == "System.String")
			{
				// dataSize is used only here; for a size of 256 the column is nvarchar(256), and
				// it is ignored for every other type.
				m_SB.AppendFormat("nvarchar({0})", dataSize);
			}
			else if (dataType == "System.Int16")
			{
				m_SB.Append("smallint");
			}
			else if (dataType == "System.Int32")
			{
				m_SB.Append("int");
			}
			else if (dataType == "System.Int64")
			{
				m_SB.Append("bigint");
			}
			else if (dataType == "System.Double")
			{
				m_SB.Append("float");
			}
			else if (dataType == "System.DateTime")
			{
				m_SB.Append("datetime");
			}
			else if (dataType == "System.Guid")
			{
				m_SB.Append("uniqueidentifier");
			}
			else if (dataType == "System.Boolean")
			{
				m_SB.Append("bit");
			}
			else
			{
				// Any other type name writes this placeholder text in place of a SQL type.
				m_SB.Append("***UNKNOWN***");
			}

			// nullable columns
			if (!allowNull)
			{
				m_SB.Append(" NOT NULL");
			}

			// default values
			if (!String.IsNullOrEmpty(defaultValue))
			{
				// The default is inserted as a raw SQL expression, for example "getdate()" gives "
				// DEFAULT (getdate())".
				m_SB.AppendFormat(" DEFAULT ({0})", defaultValue);
			}

			// not longer the first value
			m_FirstTableValue = false;
		}

		private void EndTable()
		{
			// Closes the parenthesis opened by StartTable; no constraint or index is added here.
			m_SB.Append("\n)\n");
			GO();
		}

		// ============================================= STORED PROCEDURES =============================================
		private void DropProcedure(String procedure)
		{
			// The procedure counts as existing only if sysobjects has a row with that object_id
			// flagged as a procedure.
			m_SB.AppendFormat("IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id(N'{0}') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)\n\tDROP PROCEDURE {0}\n", procedure);
			GO();
		}

		/// <summary>
		/// args is written verbatim as the parameter list; when it is null or empty the procedure
		/// has no parameters.
		/// </summary>
		private void StartProcedure(String procedure, String args = null)
		{
			m_SB.AppendFormat("-- ===============================================================\n-- Procedure: {0}\n-- ===============================================================\n", procedure);
			m_SB.AppendFormat("PRINT 'Creating procedure {0}'\n", procedure);

			// drop the current procedure
			DropProcedure(procedure);

			// create the new procedure
			m_SB.AppendFormat("CREATE PROCEDURE [dbo].[{0}]\n", procedure);
			if (!String.IsNullOrEmpty(args))
			{
				m_SB.AppendFormat("\t{0}\n", args);
			}
			// The caller appends the body after BEGIN, and EndProcedure supplies the matching END.
			m_SB.Append("AS\nBEGIN\n");
		}

		private void EndProcedure()
		{
			m_SB.Append("END\n");
			GO();
		}

		// ============================================= VIEWS =============================================
		private void DropView(String view)
		{
			// Matches on the name and the view type code 'V' in sysobjects.
			m_SB.AppendFormat("IF EXISTS (SELECT * FROM dbo.sysobjects WHERE name = '{0}' AND xtype = N'V')\n\tDROP VIEW {0}\n", view);
			GO();
		}

		private void StartView(String view)
		{
			m_SB.AppendFormat("-- ===============================================================\n-- View: {0}\n-- ===============================================================\n", view);
			m_SB.AppendFormat("PRINT 'Creating view {0}'\n", view);

			// create the new view
			DropView(view);
			// The caller must append a single SELECT right after "AS", because EndView adds only
			// the batch separator.
			m_SB.AppendFormat("CREATE VIEW [dbo].[{0}]\nAS\n", view);
		}

		private void EndView()
		{
			// The view text ends where the batch ends, so no closing keyword is needed.
			GO();
		}

		// ============================================= MAIN AREA =============================================
		public String GenerateFromSettings(Settings settings)
		{
			// create the database
			USE("master");
			// CREATE DATABASE runs inside EXECUTE because it sits in a conditional block, and it
			// runs only when sysdatabases has no row with that name.
			m_SB.Append(
				"IF NOT EXISTS ( SELECT * FROM sysdatabases WHERE name = 'uCMDB_Staging' )\n" +
				"BEGIN\n" +
				"	PRINT '------------------------------------'\n" +
				"	PRINT 'Creating a new uCMDB_Staging Database'\n" +
				"	PRINT '------------------------------------'\n" +
				"	EXECUTE ('CREATE DATABASE uCMDB_Staging')\n" +
				"END\n" +
				"GO\n\n");

			USE("uCMDB_Staging");

			// staging info
			StartTable("uCMDBStagingDatabaseConfiguration");
			TableValue("Property", 32, "System.String", false);
			TableValue("Value", 256, "System.String", false);
			// Created and LastUpdate are NOT NULL with getdate() defaults, so inserts that omit
			// them get the current time; their size of 4 is ignored.
			TableValue("Created", 4, "System.DateTime", false, "getdate()");
			TableValue("LastUpdate", 4, "System.DateTime", false, "getdate()");
			EndTable();
			StartProcedure("SetuCMDBStagingDatabaseConfiguration", "@Property varchar(32), @Value varchar(256)");
			// Upsert keyed on Property: a new name inserts a row, while an existing one updates
			// Value and stamps LastUpdate, leaving Created as it was.
			m_SB.Append(
					"	IF NOT EXISTS ( SELECT 'x' FROM dbo.uCMDBStagingDatabaseConfiguration WHERE Property = @Property )\r\n" +
					"			INSERT INTO dbo.uCMDBStagingDatabaseConfiguration (Property, Value) VALUES (@Property, @Value)\r\n" +
					"		ELSE\r\n" +
					"			UPDATE dbo.uCMDBStagingDatabaseConfiguration SET Value = @Value, LastUpdate = GETDATE() WHERE Property = @Property\r\n");
			EndProcedure();

			// update the database schema version
			m_SB.AppendFormat("EXEC dbo.SetuCMDBStagingDatabaseConfiguration 'SchemaVersion', '{0}'\n", Settings.StagingDatabaseSchemaVersion);
			// Records Settings.StagingDatabaseSchemaVersion under the key SchemaVersion through
			// the procedure created just above, so this must follow EndProcedure.
			GO();

			// create tables for each mapping
			foreach (var mapping in settings.Mappings)
			{
				// for each table
				foreach (var table in mapping.Tables)
				{
					// create the table
					bool createIDIndex = false;
					// Each mapped table is dropped and recreated, so rows already staged in it are
					// lost when the script runs.
					StartTable(table.TableName);
					foreach (var column in table.Columns)
					{
						// Only an exact, case-sensitive destination name "ID" triggers the index.
						if (column.FieldDest == "ID")
						{
							createIDIndex = true;
						}
						// Mapped columns get no NOT NULL and no default, so every one of them
						// allows nulls.
						TableValue(column.FieldDest, column.DataSize, column.DataType);
					}
					EndTable();

					// create the ID field index
					if (createIDIndex)
					{
						// For a table ci_CPU this writes "CREATE INDEX IX_ci_CPU_ID ON
						// dbo.ci_CPU(ID)", after the table's batch has ended.
						m_SB.AppendFormat("CREATE INDEX IX_{0}_{1} ON dbo.{0}({1})\n", table.TableName, "ID");
						GO();
					}
				}
			}

			// Create Views used for mapping - VirtualHostResource
			StartView("VirtualHostResource");
			// ROW_NUMBER numbers each node's rows from newest to oldest, and TOP 1 WITH TIES
			// ordered by that rank keeps every row ranked 1; a node linked at times t1 < t2 < t3
			// keeps only its t3 row.
			m_SB.Append(
				"	SELECT TOP 1 WITH TIES\r\n" +
				"		lnk_node_vhr.End1 AS NodeID, vhr.*,\r\n" +
				"		ROW_NUMBER() OVER ( PARTITION BY lnk_node_vhr.End1 ORDER BY vhr.LastModifiedTime DESC ) AS vhr_rank\r\n" +
				"	FROM dbo.ci_VirtualHostResource AS vhr\r\n" +
				"	JOIN dbo.link_NodeVirtualHostResource AS lnk_node_vhr\r\n" +
				"		ON vhr.ID = lnk_node_vhr.End2\r\n" +
				"	ORDER BY vhr_rank\r\n");
			EndView();

			// Create Views used for mapping - Hypervisor
			StartView("Hypervisor");
			// Partitions by End1, the host node, so each host keeps only its most recently
			// modified hypervisor.
			m_SB.Append(
				"	SELECT TOP 1 WITH TIES\r\n" +
				"		lnk_vmh_hypr.End1 AS HostNodeID, hypr.*,\r\n" +
				"		ROW_NUMBER() OVER ( PARTITION BY lnk_vmh_hypr.End1 ORDER BY hypr.LastModifiedTime DESC ) AS hypr_rank\r\n" +
				"	FROM dbo.link_VMHostHypervisor AS lnk_vmh_hypr\r\n" +
				"	JOIN dbo.ci_Hypervisor AS hypr\r\n" +
				"		ON lnk_vmh_hypr.End2 = hypr.ID\r\n" +
				"	ORDER BY hypr_rank\r\n");
			EndView();

			// Create Views used for mapping - HypervisorNode
			StartView("HypervisorNode");
			// Partitions by End2, the node, so each node keeps only its newest link to a
			// hypervisor.
			m_SB.Append(
				"	SELECT TOP 1 WITH TIES\r\n" +
				"		link_hypr_node.End1 AS HypervisorID,\r\n" +
				"		link_hypr_node.End2 AS NodeID,\r\n" +
				"		ROW_NUMBER() OVER ( PARTITION BY link_hypr_node.End2 ORDER BY link_hypr_node.LastModifiedTime DESC ) AS hypr_node_rank\r\n" +
				"	FROM dbo.link_HypervisorNode AS link_hypr_node\r\n" +
				"	ORDER BY hypr_node_rank\r\n");
			EndView();

			// Create Views used for mapping - NodeResourcePool
			StartView("NodeResourcePool");
			// Containment links hold the node in End2 and usage links hold it in End1; both are
			// unioned under one NodeID before the newest per node is kept.
			m_SB.Append(
				"	SELECT TOP 1 WITH TIES\r\n" +
				"		node_rp.*,\r\n" +
				"		ROW_NUMBER() OVER ( PARTITION BY node_rp.NodeID ORDER BY node_rp.LastModifiedTime DESC ) AS node_rp_rank\r\n" +
				"	FROM (\r\n" +
				"		-- VMware and Hyper-V computers are contained in their resource pools\r\n" +
				"		SELECT\r\n" +
				"			lnk_subrp.End2 AS NodeID, lnk_subrp.LastModifiedTime, rp.*\r\n" +
				"		FROM dbo.link_SubgraphResourcePool AS lnk_subrp\r\n" +
				"		JOIN dbo.ci_ResourcePool AS rp\r\n" +
				"			ON lnk_subrp.End1 = rp.ID\r\n" +
				"		WHERE lnk_subrp.Type = 'containment'\r\n" +
				"		UNION ALL\r\n" +
				"		-- Partitioned environments use their resource pools\r\n" +
				"		SELECT\r\n" +
				"			lnk_subrp.End1 AS NodeID, lnk_subrp.LastModifiedTime, rp.*\r\n" +
				"		FROM dbo.link_SubgraphResourcePool AS lnk_subrp\r\n" +
				"		JOIN dbo.ci_ResourcePool AS rp\r\n" +
				"			ON lnk_subrp.End2 = rp.ID\r\n" +
				"		WHERE lnk_subrp.Type = 'usage'\r\n" +
				"	) node_rp\r\n" +
				"	ORDER BY node_rp_rank\r\n");
			EndView();

			// Create Views used for mapping - NodeCPU
			StartView("NodeCPU");
			// Virtual CPUs are excluded; a null flag counts as not virtual. For a node with 2 CPUs
			// of 4 cores each, this gives NumberOfProcessors 2 and NumberOfCores 8. A null count is
			// treated as 0.
			m_SB.Append(
				"	SELECT\r\n" +
				"		lnk_comp_cpu.End1 AS NodeID,\r\n" +
				"		COUNT(cpu.ID) AS NumberOfProcessors,\r\n" +
				"		SUM(ISNULL(cpu.CoreNumber, 0)) AS NumberOfCores,\r\n" +
				"		SUM(ISNULL(cpu.LogicalCPUCount, 0)) AS NumberOfLogicalProcessors,\r\n" +
				"		MAX(ISNULL(cpu.CpuClockSpeed, 0)) AS MaxClockSpeed,\r\n" +
				"		MAX(LTRIM(RTRIM(ISNULL(Name, '')))) AS ProcessorType\r\n" +
				"	FROM dbo.ci_CPU AS cpu\r\n" +
				"	JOIN dbo.link_ComputerCPU AS lnk_comp_cpu\r\n" +
				"		ON cpu.ID = lnk_comp_cpu.End2\r\n" +
				"	WHERE ISNULL(cpu.IsVirtual, 0) <> 1\r\n" +
				"	GROUP BY lnk_comp_cpu.End1\r\n");
			EndView();

			// return generated SQL
			return m_SB.ToString();
		}
	}
}
