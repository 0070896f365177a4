/*
 * Runs the stored procedure dbo.CleanUpDuplicateFileEvidence once, on its own connection and with
 * the -t timeout, after all workers have joined. Any error is logged at Error level and not
 * rethrown, so Main still ends normally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Welrotec.Compliance.Importer.DDMIAgent.Properties;

namespace Welrotec.Compliance.Importer.DDMIAgent.Logic
{
	class PostProcessing
	{
		public static void DoPostProcessing(string p_ConnectionString, int p_Timeout)
		{
			using (var connection = new SqlConnection(p_ConnectionString))
			{
				try
				{
					connection.Open();
					SqlCommand processPostInventoryCommand = new SqlCommand("dbo.CleanUpDuplicateFileEvidence", connection);
					processPostInventoryCommand.CommandTimeout = p_Timeout;
					processPostInventoryCommand.CommandType = CommandType.StoredProcedure;
					// No parameters are passed to the procedure.
					processPostInventoryCommand.ExecuteNonQuery();
				}
				catch (Exception ex)
				{
					Logger.LogMessage(MessageType.Error, "There was an error during post processing:");
					Logger.LogMessage(
						MessageType.Error,
						ex.Message);
					Logger.LogMessage(MessageType.Error, ex.StackTrace);
				}
			}
		}
	}
}
