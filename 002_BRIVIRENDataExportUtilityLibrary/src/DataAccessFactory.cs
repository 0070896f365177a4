namespace BRIVIRENDataExportUtility.Library
{
    /// <summary>
    /// Chooses which configured database an accessor connects to.
    /// </summary>
    public enum DBType
    {
        SQLServer = 0,
        FNMPSQLServer = 1        
    }

    /// <summary>
    /// Builds data accessors bound to a configured connection string; any value not handled by a
    /// switch yields null.
    /// </summary>
    public class DataAccessFactory
    {        
        /// <summary>
        /// SQLServer connects to the intermediate database and FNMPSQLServer to the BRIVIREN database.
        /// </summary>
        public static IDataAccess GetDataAccessor(DBType db)
        {
            IDataAccess dataAccess = null;

            switch (db)
            {
                case DBType.SQLServer:
                    {
                        dataAccess = new SQLDataAccess(ConfigurationReader.GetIntermediateDBConnectionString());
                        break;
                    }
                case DBType.FNMPSQLServer:
                    {
                        dataAccess = new SQLDataAccess(ConfigurationReader.GetBRIVIRENConnectionString());
                        break;
                    }               
            }
            return dataAccess;
        }

        /// <summary>
        /// SQLServer here returns an accessor that reads from the BRIVIREN database, so the query
        /// passed to BlukInsert runs against BRIVIREN; the target connection string is supplied per
        /// call.
        /// </summary>
        public static ISQLBulkInsert GetBulkInsertAccessor(DBType db)
        {
            ISQLBulkInsert dataAccess = null;

            switch (db)
            {
               
                case DBType.SQLServer:
                    {
                        dataAccess = new SQLDataAccess(ConfigurationReader.GetBRIVIRENConnectionString());
                        break;
                    }
            }
            return dataAccess;
        }
    }    
}
