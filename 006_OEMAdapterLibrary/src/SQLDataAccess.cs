/*
 * Stores the SQL Server connection string passed in by DataAccessFactory; the property lets it be
 * replaced after construction.
 */
namespace OEMAdapter.Library
{
    public partial class SQLDataAccess : IDataAccess
    {
        private string _connString = string.Empty;
        public SQLDataAccess(string ConnectionString)
        {
            _connString = ConnectionString;
        }
        public string ConnectionString { get => _connString; set => _connString = value; }
    }
}
