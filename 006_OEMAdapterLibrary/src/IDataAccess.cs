/*
 * Declares the supported database kinds and the three raw-SQL operations every accessor provides.
 */
using System.Data;

namespace OEMAdapter.Library
{
    public enum DBType { SQLServer, Oracle };
    public interface IDataAccess
    {
        DataSet GetDataset(string sql);

        void ExecuteNonQuery(string sql);

        object GetScaler(string sql);
    }
}
