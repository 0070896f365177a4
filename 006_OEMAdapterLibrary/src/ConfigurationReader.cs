/*
 * Reads settings from the application's configuration file through ConfigurationManager: the
 * OEMConn connection string and the ConnectionInfoFile, TargetTypes and TargetProperties app
 * settings. Nothing is cached, so each call reads the setting again.
 */
using System.Configuration;

namespace OEMAdapter.Library
{
    public class ConfigurationReader
    {
        public static string GetDBConnectionString()
        {
            Logger.LogInfo("Getting DB Connection string");

            string cs = string.Empty;
            // The OEMConn entry must exist. The indexer returns null for an unknown name, and
            // reading ConnectionString on null throws.
            cs = System.Configuration.ConfigurationManager.ConnectionStrings["OEMConn"].ConnectionString;


            return cs;
        }

        public static string GetTNSFileLocation()
        {
            Logger.LogInfo("Getting TNS file location");


            string TNSFile = string.Empty;
            TNSFile = System.Configuration.ConfigurationManager.AppSettings["ConnectionInfoFile"];
            return TNSFile;



        }

        public static string GetTargetTypes()
        {
            return System.Configuration.ConfigurationManager.AppSettings["TargetTypes"];
        }

        public static string GetTargetProperties()
        {
            return System.Configuration.ConfigurationManager.AppSettings["TargetProperties"];
        }
    }
}
