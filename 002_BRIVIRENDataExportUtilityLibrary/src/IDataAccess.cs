/*
 * Interfaces for running SQL text and for copying a query's results into another database's table;
 * SQLDataAccess implements both.
 */
using System.Data;

namespace BRIVIRENDataExportUtility.Library
{
    public interface IDataAccess
    {      
        DataSet GetDataset(string sql);        
        void ExecuteNonQuery(string sql);
        object GetScaler(string sql);
    }         
    
    public interface ISQLBulkInsert
    {
        void BlukInsert(string sql, string TargetDataConnectionString, string TargetTableName);
    }
}
