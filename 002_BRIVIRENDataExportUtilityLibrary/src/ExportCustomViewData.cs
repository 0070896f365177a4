/*
 * Copies one query's rows from the BRIVIREN database into a table in the intermediate database,
 * all inside the constructor. The steps run in a fixed order: a license check against BRIVIREN, a
 * check that the intermediate catalog exists, a lookup of the import type and its latest import
 * date, loading and filling a query template from disk, truncating the target table, then a bulk
 * copy. A failed check either throws or ends the process with exit code 1.
 */
using FlxDotNetClient;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace BRIVIRENDataExportUtility.Library
{
    public class ExportCustomViewData
    {

        /// <summary>
        /// TenantId -1 stands for no tenant: the license row with TenantUID 0 is read and
        /// {TenantId} becomes an empty literal.
        /// </summary>
        public ExportCustomViewData(short TenantId, string QueryName, string TableName)
        {
            LicensingCheck(TenantId);
            IDataAccess DataAccessorSource = DataAccessFactory.GetDataAccessor(DBType.SQLServer);
            //Check for valid Database
            string dbName = ((SQLDataAccess)DataAccessorSource).ConnectionString.Split(';').ToList().FirstOrDefault(stringToCheck => stringToCheck.Contains("Initial Catalog")).Split('=')[1];
            // dbName is the value of the Initial Catalog entry in the intermediate connection
            // string, e.g. "Data Source=s;Initial Catalog=Stage" gives "Stage"; the string must
            // contain that entry.
            if (dbName != string.Empty)
            {
                string dbCheckQuery = "select * from sys.databases where name = '" + EscapeSqlLiteral(dbName) + "'";
                // A catalog that sys.databases doesn't list ends the process as a missing one does.
                if (DataAccessorSource.GetScaler(dbCheckQuery) == null)
                {
                    Logger.LogInfo(BRIVIRENDataExportUtilityResourceLibrary.resourceManager.GetString("DeafultDB"));
                    Environment.Exit(1);
                }
            }
            else
            {
                Logger.LogInfo(BRIVIRENDataExportUtilityResourceLibrary.resourceManager.GetString("DeafultDB"));
                Environment.Exit(1);
            }
            // ImportTypeId is null when no ImportTypes row matches QueryName; the next query then
            // compares against an empty literal, and {ViewId} stays in the SQL.
            string lastImportDateQuery = "select ImportTypeId from ImportTypes where ImportTypeDesc= '" + EscapeSqlLiteral(QueryName) + "'";
            object ImportTypeId = DataAccessorSource.GetScaler(lastImportDateQuery);
            lastImportDateQuery = "select max(ImportDate) from importlog where ImportTypeId = '" + EscapeSqlLiteral(ImportTypeId != null ? ImportTypeId.ToString() : null) + "'";
            object maxDT = DataAccessorSource.GetScaler(lastImportDateQuery);

            // max() over no rows yields DBNull, so lastImportDate stays null and {ImportDate}
            // becomes ''; otherwise the date is quoted in yyyy-MM-dd HH:mm:ss form.
            string lastImportDate = (maxDT != System.DBNull.Value ? Convert.ToDateTime(maxDT).ToString("yyyy-MM-dd HH:mm:ss") : null);

            // Placeholders are filled by plain text substitution, with each value wrapped in
            // single quotes.
            string sql = GetQuery(QueryName);
            sql = sql.Replace("{ImportDate}", "'" + lastImportDate + "'");
            if (TenantId != -1)
            {
                sql = sql.Replace("{TenantId}", "'" + TenantId.ToString() + "'");
            }
            else
            {
                sql = sql.Replace("{TenantId}", "''");
            }
            if (ImportTypeId != null)
            {
                sql = sql.Replace("{ViewId}", "'" + ImportTypeId.ToString() + "'");
            }

            //Truncate the temporary table before copying the data from BRIVIREN
            string sqlTrunc = "IF ( EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES   \r\n                          WHERE TABLE_SCHEMA = 'dbo'\r\n                          AND TABLE_NAME ='" + EscapeSqlLiteral(TableName) + "' ))\r\n                          Truncate Table " + QuoteSqlIdentifier(TableName);
            // The truncate runs only when a dbo table of that name exists; the name is
            // bracket-quoted, e.g. a]b becomes [a]]b]. Emptying the table first leaves only this
            // run's rows after the copy.
            DataAccessorSource.ExecuteNonQuery(sqlTrunc);
            Logger.LogInfo(BRIVIRENDataExportUtilityResourceLibrary.resourceManager.GetString("Removingexisting"));
            IDataAccess DataAccessorTarget = DataAccessFactory.GetDataAccessor(DBType.FNMPSQLServer);
            Logger.LogInfo(BRIVIRENDataExportUtilityResourceLibrary.resourceManager.GetString("FetchingFNMPdata"));
            ISQLBulkInsert bulkDataAccessor = DataAccessFactory.GetBulkInsertAccessor(DBType.SQLServer);
            // The truncated table in the intermediate database receives the rows selected from
            // BRIVIREN.
            bulkDataAccessor.BlukInsert(sql, ConfigurationReader.GetIntermediateDBConnectionString(), TableName);
            Logger.LogInfo(BRIVIRENDataExportUtilityResourceLibrary.resourceManager.GetString("Datawritten"));

        }
        public void Export()
        {

        }
        private static string GetQuery(string QueryName)
        {
            // The template is Queries/<QueryName>.txt under the application base directory and may
            // contain {ImportDate}, {TenantId} and {ViewId}.
            string queryFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Queries", QueryName + ".txt");
            StreamReader fileReader = new StreamReader(queryFile);
            var queryString = fileReader.ReadToEnd();
            fileReader.Close();
            return queryString;

        }
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes so a value fits inside a '...' literal, e.g. it's becomes
            // it''s; null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
        private static string QuoteSqlIdentifier(string value)
        {
            return "[" + (value ?? string.Empty).Replace("]", "]]") + "]";
        }
        private static void LicensingCheck(short TenantID)
        {
            // The license is read as Base64 from BRIVIREN and loaded after Reset, so only this
            // buffer counts; a load failure is rethrown as an invalid-license exception.
            ILicensing iLicensing = LicensingFactory.GetLicensing(IdentityData.IdentityClient.IdentityData);
            IDataAccess _DataAccessorSource_ = DataAccessFactory.GetDataAccessor(DBType.FNMPSQLServer);

            string SubFeature = "";

            if (TenantID == -1)
            {

                SubFeature = "select License from WelrotecLicense where TenantUID=0";
            }
            else
            {

                SubFeature = "select License from WelrotecLicense where TenantUID=" + TenantID;
            }

            byte[] licenseReader = Convert.FromBase64String(_DataAccessorSource_.GetScaler(SubFeature).ToString());
            try
            {
                iLicensing.LicenseManager.Reset();
                iLicensing.LicenseManager.AddBufferLicenseSource(licenseReader, "License File");
            }
            catch (Exception ex)
            {
                throw new Exception("Error, invalid license file", ex);
            }

            // The run goes on only if the license lists a feature with exactly this name;
            // otherwise the thrown exception stops the export.
            bool featureFound = false;
            foreach (IFeature feature in iLicensing.LicenseManager.GetFeatureCollection(licenseReader))
            {
                if (feature.Name == "BMC Atrium CMDB Option")
                {
                    featureFound = true;
                    break;
                }
            }
            if (featureFound == false)
            {
                throw new Exception("You do not have license to run the Adapter ");
            }


        }
    }
}
