using System.Data;
using System.Data.SqlClient;

namespace OEMAdapter.Library
{
    /// <summary>
    /// Query methods of SQLDataAccess; each call opens and closes its own connection.
    /// </summary>
    public partial class SQLDataAccess
    {
        /// <summary>
        /// The whole result is buffered in memory before the connection is closed; a batch of
        /// several selects fills several tables.
        /// </summary>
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
                        sqlCommand.CommandTimeout = 0;
                        sqlCommand.CommandType = CommandType.Text;
                        SqlDataAdapter sqlDA = new SqlDataAdapter(sqlCommand);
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
                        sqlCommand.ExecuteNonQuery();
                    }
                }
                finally
                {
                    sqlConn.Close();
                }
            }
        }

        /// <summary>
        /// Returns null when the query returns no rows and DBNull.Value when the first column of
        /// the first row is SQL NULL.
        /// </summary>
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
    }
}
