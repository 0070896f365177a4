/*
 * Reads the two named connection strings from the application's configuration, logging a resource
 * message before each; it needs SetResourceManager to have run already.
 */
using System.Configuration;

namespace BRIVIRENDataExportUtility.Library
{
    public class ConfigurationReader
    {
        public static string GetIntermediateDBConnectionString()
        {
            Logger.LogInfo(BRIVIRENDataExportUtilityResourceLibrary.resourceManager.GetString("GetIntermediateDB"));

            // A missing entry makes the indexer return null, so this line throws.
            return System.Configuration.ConfigurationManager.ConnectionStrings["IntermediateDBConn"].ConnectionString;
        }

        public static string GetBRIVIRENConnectionString()
        {
            Logger.LogInfo(BRIVIRENDataExportUtilityResourceLibrary.resourceManager.GetString("GetFNMPDB"));

            return System.Configuration.ConfigurationManager.ConnectionStrings["FNMPDBConnection"].ConnectionString;
        }

    }
}
