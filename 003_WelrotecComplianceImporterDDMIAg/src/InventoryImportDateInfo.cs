/*
 * Loads every row of the InventoryImportDate table into a list of file-name and date pairs, which
 * Program hands to InventorySource to decide which inventory files still need importing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Welrotec.Compliance.Importer.DDMIAgent.Properties;

namespace Welrotec.Compliance.Importer.DDMIAgent
{
    class InventoryImportDateInfo
    {
		public string InventoryFileName { get; set; }

		public DateTime InventoryfileDate { get; set; }

		public static List<InventoryImportDateInfo> GetInventoryImportDateInfos(string p_DatabaseConnectionString, int p_Timeout)
		{
			Logger.LogMessage(MessageType.Informational, "Getting Inventory Import Date Data");
			List<InventoryImportDateInfo> inventoryImportDateInfos = new List<InventoryImportDateInfo>();

			using (SqlConnection connection = new SqlConnection(p_DatabaseConnectionString))
			{
				// Nothing here catches exceptions, so connection or query failures reach the
				// caller, where Program ends the run.
				connection.Open();
				var importTableRetrievalCommand = new SqlCommand("SELECT * FROM InventoryImportDate", connection);
				importTableRetrievalCommand.CommandType = CommandType.Text;
				importTableRetrievalCommand.CommandTimeout = p_Timeout;

				SqlDataReader dataReader = importTableRetrievalCommand.ExecuteReader();

				int rowCount = 0;

				while(dataReader.Read())
				{
					rowCount++;
					var infoRecord = new InventoryImportDateInfo();

					for (int i = 0; i < dataReader.FieldCount; i++)
					{
						// Columns are matched by name, so column order in SELECT * does not matter
						// and other columns are ignored. A missing column leaves its default, a
						// null name or DateTime.MinValue.
						switch (dataReader.GetName(i))
						{
							case "InventoryFileName":
								infoRecord.InventoryFileName = dataReader.GetSqlString(i).Value;
								break;

							case "InventoryDate":
								// The table's InventoryDate column fills InventoryfileDate.
								infoRecord.InventoryfileDate = dataReader.GetDateTime(i);
								break;
								
						}
					}

					inventoryImportDateInfos.Add(infoRecord);
				}

				Logger.LogMessage(MessageType.Informational, "Retrieved " + rowCount + " Inventory Date rows.");
			}


			return inventoryImportDateInfos;
		}
	}
}
