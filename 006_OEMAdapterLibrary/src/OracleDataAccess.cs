/*
 * Runs raw SQL text against Oracle through the managed client. Each call opens its own connection
 * from the stored connection string, runs one command and closes the connection before returning.
 * No connection or transaction outlives a call, so consecutive calls are independent. The
 * connection string can be replaced through the property between calls.
 */
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace OEMAdapter.Library
{
    public class OracleDataAccess : IDataAccess
    {

        private string _connString = string.Empty;
        public OracleDataAccess(string ConnectionString)
        {
            _connString = ConnectionString;
        }

        public string ConnectionString { get => _connString; set => _connString = value; }

        public DataSet GetDataset(string sql)
        {
            DataSet ds = new DataSet();

            using (OracleConnection conn = new OracleConnection(_connString))
            {
                // If Open throws, the try is never entered; the using still disposes the
                // connection.
                conn.Open();
                try
                {

                    using (OracleCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;

                        OracleDataAdapter da = new OracleDataAdapter(cmd);
                        // Fill adds one table per result set; callers read Tables[0].
                        da.Fill(ds);


                    }


                }
                finally
                {
                    conn.Close();
                }
            }

            return ds;
        }

        public void ExecuteNonQuery(string sql)
        {
            using (OracleConnection conn = new OracleConnection(_connString))
            {
                conn.Open();
                try
                {

                    using (OracleCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;

                        // The affected-row count is discarded.
                        cmd.ExecuteNonQuery();



                    }


                }
                finally
                {
                    conn.Close();
                }
            }
        }

        public object GetScaler(string sql)
        {
            object scalerVal = null;
            using (OracleConnection conn = new OracleConnection(_connString))
            {
                conn.Open();
                try
                {

                    using (OracleCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;

                        // ExecuteScalar gives the first column of the first row, null when there
                        // are no rows, or DBNull when that value is NULL.
                        scalerVal = cmd.ExecuteScalar();




                    }


                }
                finally
                {
                    conn.Close();
                }
            }

            return scalerVal;
        }
    }
}
