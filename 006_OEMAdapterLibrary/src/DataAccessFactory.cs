/*
 * Builds the database accessor for a DBType and hands it the OEMConn connection string. Callers
 * then work only through IDataAccess.
 */
namespace OEMAdapter.Library
{
    public class DataAccessFactory
    {
        public static IDataAccess  GetDataAccessor(DBType db)
        {
            IDataAccess da = null;
            switch (db)
            {
                case DBType.SQLServer:
                    da = new SQLDataAccess(ConfigurationReader.GetDBConnectionString());
                    break;
                case DBType.Oracle:
                    da = new OracleDataAccess(ConfigurationReader.GetDBConnectionString());
                    break;
            }

            // Stays null for any DBType value outside the two cases.
            return da;
        }

    }
}
