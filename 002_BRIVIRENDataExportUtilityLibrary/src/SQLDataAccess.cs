/*
 * Runs SQL text against the SQL Server database named by one connection string, and streams query
 * results into another database by bulk copy. Every method opens its own connection per call and
 * closes it in finally and through using, so an instance holds no open connection between calls.
 * The ConnectionString property is read on each call, so changing it redirects later calls.
 */
using System.Data;
using System.Data.SqlClient;

namespace BRIVIRENDataExportUtility.Library
{
    public class SQLDataAccess : IDataAccess, ISQLBulkInsert
    {
        #region Properties

        private string _connString = string.Empty;
        public SQLDataAccess(string ConnectionString)
        {
            _connString = ConnectionString;
        }

        public string ConnectionString
        {
            get { return _connString; }
            set { _connString = value; }
        }

        #endregion

        #region Interface Methods

        public DataSet GetDataset(string sql)
        {
            DataSet ds = new DataSet();

            using (SqlConnection sqlConn = new SqlConnection(_connString))
            {
                sqlConn.Open();
                try
                {
                    using (SqlCommand sqlCommand = sqlConn.CreateCommand())
                    {
                        sqlCommand.CommandText = sql;
                        // A timeout of 0 removes the limit; ExecuteNonQuery and GetScaler keep the
                        // command's default.
                        sqlCommand.CommandTimeout = 0;
                        sqlCommand.CommandType = CommandType.Text;
                        SqlDataAdapter sqlDA = new SqlDataAdapter(sqlCommand);
                        // Each result set the SQL returns becomes one table in ds.
                        sqlDA.Fill(ds);
                    }
                }
                finally
                {
                    sqlConn.Close();
                }
            }
            return ds;
        }

        public void BlukInsert(string sql, string TargetDataConnectionString, string TargetTableName)
        {

            using (SqlConnection sqlConn = new SqlConnection(_connString))
            {
                sqlConn.Open();
                try
                {
                    using (SqlCommand sqlCommand = sqlConn.CreateCommand())
                    {
                        sqlCommand.CommandText = sql;
                        sqlCommand.CommandTimeout = 0;
                        sqlCommand.CommandType = CommandType.Text;
                        // Rows stream from the reader straight into the target without being
                        // buffered; with no column mappings SqlBulkCopy matches columns by
                        // position, so the query's column order must fit TargetTableName.
                        SqlDataReader readSrcTable = sqlCommand.ExecuteReader();
                        using (SqlBulkCopy bulkCopy = new SqlBulkCopy(TargetDataConnectionString))
                        {
                            try
                            {
                                // Zero removes the bulk copy time limit; any failure is rethrown
                                // unchanged by the catch below.
                                bulkCopy.BulkCopyTimeout = 0;
                                bulkCopy.DestinationTableName = TargetTableName;
                                bulkCopy.WriteToServer(readSrcTable);
                                readSrcTable.Close();

                                bulkCopy.Close();

                            }
                            catch
                            {
                                throw;
                            }
                        }
                    }
                }
                finally
                {
                    sqlConn.Close();
                }
            }
        }

        public void ExecuteNonQuery(string sql)
        {
            using (SqlConnection sqlConn = new SqlConnection(_connString))
            {
                sqlConn.Open();
                try
                {
                    using (SqlCommand sqlCommand = sqlConn.CreateCommand())
                    {
                        sqlCommand.CommandText = sql;
                        // Uses the default command timeout and discards the affected-row count.
                        sqlCommand.ExecuteNonQuery();
                    }
                }
                finally
                {
                    sqlConn.Close();
                }
            }
        }

        public object GetScaler(string sql)
        {
            object dbScalerValue = null;

            using (SqlConnection sqlConn = new SqlConnection(_connString))
            {
                sqlConn.Open();
                try
                {
                    using (SqlCommand sqlCommand = sqlConn.CreateCommand())
                    {
                        sqlCommand.CommandText = sql;
                        // ExecuteScalar returns the first column of the first row, null when there
                        // are no rows and DBNull for an SQL NULL; callers tell these two cases
                        // apart.
                        dbScalerValue = sqlCommand.ExecuteScalar();
                    }
                }
                finally
                {
                    sqlConn.Close();
                }
            }

            return dbScalerValue;

        }
        #endregion
    }
}
