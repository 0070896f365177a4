using System.Data;

namespace OEMAdapter.Library
{
    /// <summary>
    /// Query methods of SQLDataAccess, run by the export library's SQLDataAccess on this instance's
    /// connection string; each call opens and closes its own connection.
    /// </summary>
    public partial class SQLDataAccess
    {
        public DataSet GetDataset(string sql)
        {
            return new BRIVIRENDataExportUtility.Library.SQLDataAccess(_connString).GetDataset(sql);
        }

        public void ExecuteNonQuery(string sql)
        {
            new BRIVIRENDataExportUtility.Library.SQLDataAccess(_connString).ExecuteNonQuery(sql);
        }

        public object GetScaler(string sql)
        {
            return new BRIVIRENDataExportUtility.Library.SQLDataAccess(_connString).GetScaler(sql);
        }
    }
}
