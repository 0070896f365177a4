// Example caller of OEMAdapter.Library. With no argument it runs a query through the SQL Server
// accessor (DBType.SQLServer, connection string OEMConn) and prints the rows; with "--tns" it writes
// the TNS/.disco file (ConnectionInfoFile) from the OEM repository, which needs OEMConn to name an
// Oracle OEM repository, e.g. "Data Source=//oemhost:1521/EMREP;User Id=sysman;Password=...".
using System;
using System.Data;
using OEMAdapter.Library;

namespace OEMAdapterExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Program).Assembly));
            try
            {
                if (args.Length > 0 && args[0] == "--tns")
                {
                    new TNSFileGenerator().GenerateFile();
                    Console.WriteLine("Wrote " + ConfigurationReader.GetTNSFileLocation());
                    return 0;
                }
                IDataAccess dataAccess = DataAccessFactory.GetDataAccessor(DBType.SQLServer);
                DataSet ds = dataAccess.GetDataset(args.Length > 0 ? args[0] : "select name from sys.databases");
                foreach (DataRow row in ds.Tables[0].Rows)
                    Console.WriteLine(string.Join("\t", row.ItemArray));
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
