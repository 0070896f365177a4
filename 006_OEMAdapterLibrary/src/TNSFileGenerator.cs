/*
 * Reads target data from the OEM repository and writes either a TNS names file or an XML discovery
 * file to the path in the ConnectionInfoFile setting. GenerateFile drives the run: it clears the
 * shared StringBuilder, has GetData look up the repository owner and load two DataSets into
 * fields, then picks a builder from the path. Each builder appends one entry per target row and
 * overwrites the file. Row helpers fall back between columns, preferring scan values to machine
 * values, and GetProperty looks up host properties by target name.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;

namespace OEMAdapter.Library
{
    public class TNSFileGenerator
    {
        public enum FileType { TNS, Disco }

        /// <summary>
        /// Read once in the constructor and used by the builders as the output path. GetFileType
        /// reads the setting again to choose the format.
        /// </summary>
        private string _FileLocation = string.Empty;
        private DataSet _TargetPropertiesData;
        /// <summary>
        /// One row per target from the configured query; both builders iterate its first table.
        /// </summary>
        private DataSet _TargetsData;
        /// <summary>
        /// Cleared by each GenerateFile, so a second call on one instance writes only its own run's
        /// text.
        /// </summary>
        private StringBuilder sb = new StringBuilder();

        public TNSFileGenerator()
        {
            _FileLocation = ConfigurationReader.GetTNSFileLocation();
        }

        public void GenerateFile()
        {

            Logger.LogInfo("Generating file");
            sb.Clear();


            // Must run before either builder, because the builders read _TargetsData and
            // _TargetPropertiesData.
            GetData();


            switch (GetFileType())
            {

                case FileType.TNS:

                    this.pBuildTNSFile();
                    break;
                case FileType.Disco:
                    this.pBuildDiscoFile();
                    break;
            }


        }


        private static FileType GetFileType()
        {
            FileType ft = FileType.TNS;

            string file = ConfigurationReader.GetTNSFileLocation();

            // Any path containing .disco anywhere, such as out.disco.txt, selects XML; every other
            // path gets TNS.
            if (file.Contains(".disco"))
            {
                ft = FileType.Disco;

            }


            return ft;
        }


        private string GetSchemaName()
        {
            string schemaName = string.Empty;

            IDataAccess ida = DataAccessFactory.GetDataAccessor(DBType.Oracle);
            // Takes the owner column of the first row; First throws InvalidOperationException when
            // the query returns no rows.
            schemaName = ida.GetDataset(Resources.GetSchemaNameQueryString).Tables[0].AsEnumerable().First()["owner"] as string;


            return schemaName;
        }

        private void GetData()
        {
            Logger.LogInfo("Getting data from the OEM repository");


            IDataAccess ida = DataAccessFactory.GetDataAccessor(DBType.Oracle);

            //get schema name 
            string schemaname = GetSchemaName();


            //get data for targets
            string sql = string.Format(Resources.OEMQueryString, schemaname);
            _TargetsData = ida.GetDataset(sql);


            //get data for target properties
            sql = string.Format("Select * From {0}.MGMT$TARGET_PROPERTIES t where t.TARGET_TYPE = 'host'", schemaname);
            // Only properties of host targets are loaded, so GetProperty finds values only for
            // target names that are hosts.
            _TargetPropertiesData = ida.GetDataset(sql);


        }

        private void pBuildTNSFile()
        {

            Logger.LogInfo("Building TNS file entries for " + _TargetsData.Tables[0].Rows.Count.ToString() + " targets found");

            string TargetIDBeingProcessed = string.Empty;



            // Example row: Name ORCL, ScanName and ScanPort NULL, MachineName db1, PORT NULL,
            // ServiceName NULL, SID orcl1, type not rac_database. It yields ORCL = (DESCRIPTION =
            // (ADDRESS = (PROTOCOL = TCP)(HOST = db1)(PORT = 1521)) (CONNECT_DATA = (SERVER =
            // DEDICATED) (SERVICE_NAME = orcl1))).
            foreach (DataRow dr in _TargetsData.Tables[0].Rows)
            {


                // TargetId must be a non-null string; a DBNull value throws InvalidCastException.
                TargetIDBeingProcessed = (string)dr["TargetId"];


                //make an entry name
                sb.Append(GetFieldValue(dr, "Name", "") + " =");

 

                //description
                sb.Append(" (DESCRIPTION =");


                //address
                sb.Append("    (ADDRESS = (PROTOCOL = TCP)(HOST = " + GetHostName(dr) + ")(PORT = " + GetPort(dr) + "))");



                //connect data
                sb.Append("    (CONNECT_DATA =  (SERVER = DEDICATED) " + Environment.NewLine);
                sb.Append("     (SERVICE_NAME = " + GetServiceName(dr) + ")  ");

                sb.Append(" )");  //connect_data closing )
                // The only line breaks are this one and the one after SERVER = DEDICATED, so each
                // target spans two lines.
                sb.Append("  )" + Environment.NewLine);  //description closing )



            }



            StreamWriter sw;


             // This StreamWriter constructor overwrites any existing file and writes UTF-8.
             sw = new StreamWriter(_FileLocation);

            sw.WriteLine(sb.ToString());
            sw.Flush();
            sw.Close();


        }

        private void pBuildDiscoFile()
        {
            string TargetNameBeingProcessed = string.Empty;



            // The header and the opening Devices tag come first; the closing tags are appended
            // after the loop.
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.Append("<!DOCTYPE Discovery PUBLIC \"Discovery\" \"http://www.galvetix.com/discovery.dtd\">");
            sb.Append("<Discovery ServerUID=\"CoreDS\" Version=\"8.1\" Virtualization=\"true\" Oracle=\"true\" Credentials=\"true\">");
            sb.Append("<AdministrationAccounts>");
            sb.Append("<AdministrationAccount LogicalAccountName=\"domain account\"/>");
            sb.Append("</AdministrationAccounts>");
            sb.Append("<Devices>");

            StreamWriter sw;

            foreach (DataRow dr in _TargetsData.Tables[0].Rows)
            {

                // The target name serves as DNSFullName and as the lookup key for DOMAIN,
                // IP_address and Version.
                TargetNameBeingProcessed = (string)dr["TargetName"];

                sb.Append("<Device DeviceName=\"" + GetHostName(dr) + "\" NTDomainName=\"" + GetProperty(TargetNameBeingProcessed, "DOMAIN") + "\" DNSFullName=\"" + TargetNameBeingProcessed + "\" IPAddress=\"" + GetProperty(TargetNameBeingProcessed, "IP_address") + "\" PhysicalAddress=\"\" WindowsType=\"\" WindowsVersionMajor=\"\" WindowsVersionMinor=\"\" LastDataSourceName=\"\" LastDataSourceType=\"\" DeviceRole=\"\" CanAdminister=\"\">");
                sb.Append("<KnownService Vendor=\"Oracle\" Name=\"LISTENER\" Version=\"" + GetProperty(TargetNameBeingProcessed, "Version") + "\" Type=\"Oracle Listener\" Description=\"Discovered via port scan\">");
                sb.Append("<Address Name=\"TCP with Port\">");
                sb.Append("<Property Value=\"TCP\" Name=\"Protocol\"/>");
                sb.Append("<Property Value=\"" + GetPort(dr) + "\" Name=\"Port\"/>");
                sb.Append("</Address>");
                sb.Append("</KnownService>");
                sb.Append("</Device>");

            }


            // The file is opened before the closing tags are appended, and nothing reaches it
            // until WriteLine.
            sw = new StreamWriter(_FileLocation);
            sb.Append("</Devices>");
            sb.Append("</Discovery>");

            sw.WriteLine(sb.ToString());
            sw.Flush();
            sw.Close();
        }


        private string GetHostName(DataRow dr)
        {
            string hostname = string.Empty;
            // An empty or NULL ScanName falls through to MachineName; if that is NULL too, the
            // host is empty.
            hostname = GetFieldValue(dr, "ScanName", "");
            if (hostname==""){
                hostname = GetFieldValue(dr, "MachineName", "");
            }
            

            return hostname;
        }

        private string GetPort(DataRow dr)
        {
            string port = string.Empty;
            port = GetFieldValue(dr, "ScanPort", "");
            if (port == "")
            {
                // 1521 applies only when PORT is NULL; an empty-string PORT stays empty.
                port = GetFieldValue(dr, "PORT", "1521");

            }


            return port;

        }

        private string GetServiceName(DataRow dr)
        {
            string targetType = string.Empty;
            string svcName = string.Empty;

            targetType = GetFieldValue(dr, "Type", "");

            // rac_database targets use ServiceName alone. Other types fall back to SID when
            // ServiceName is empty or NULL.
            if (targetType == "rac_database")
            {
                svcName = GetFieldValue(dr, "ServiceName", "");
            }else{

                svcName = GetFieldValue(dr, "ServiceName", "");

                if (svcName == "")
                {
                    svcName = GetFieldValue(dr, "SID", "");
                }
            }
            

            return svcName;
        }

        private string GetFieldValue(DataRow dr, string PropertyName, string defaultValue)
        {
            object oVal;
            string value = defaultValue;
            // The column must exist, or the indexer throws ArgumentException. A non-NULL value
            // must be a string for the cast.
            oVal = dr[PropertyName];
            if (!(oVal is DBNull))
            {
                value = (string)oVal;
            }

            return value;
        }

        private string GetProperty(string TargetName, string PropertyName)
        {
            // Reuses the table's shared DefaultView, so each call replaces the previous filter.
            DataView dv = _TargetPropertiesData.Tables[0].DefaultView;
            // Single quotes are doubled so a value like db'1 matches literally instead of ending
            // the quoted string; null passes through unchanged.
            dv.RowFilter = "target_name = '" + EscapeFilterValue(TargetName) + "' AND property_name = '" + EscapeFilterValue(PropertyName) + "'";
            dv.RowStateFilter = DataViewRowState.CurrentRows;

            object oVal;
            string value = string.Empty;
            // Zero matches or several matches both return an empty string.
            if (dv.Count == 1)
            {
                oVal = dv[0].Row["PROPERTY_VALUE"];
                if (!(oVal is DBNull))
                {
                    value = (string)oVal;

                }
            }

            return value;
        }

        private static string EscapeFilterValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
