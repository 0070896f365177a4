/*
 * Tests the SQL Server data accessor from DataAccessFactory against a SqlServer stub process that
 * one shared fixture starts for the whole class. The fixture writes OEMConn into the test host's
 * configuration file. That setting is process-wide, so the missing-string test removes it and puts
 * it back in a finally block.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using OEMAdapter.Library;
using TestCommon;
using Xunit;

namespace OEMAdapter.Tests
{
    /// <summary>The SQL Server stand-in with catalog OEM (Targets, TargetCopy), named OEMConn in the test host's config.</summary>
    public sealed class StandInDatabase : IDisposable
    {
        /// <summary>
        /// A fresh GUID-named temp folder keeps each fixture's server data apart from other runs;
        /// Dispose deletes it recursively.
        /// </summary>
        private readonly string m_dataDir = Path.Combine(Path.GetTempPath(), "oemadapter-" + Guid.NewGuid().ToString("N"));
        private readonly StubProcess m_server;

        public StandInDatabase()
        {
            Directory.CreateDirectory(m_dataDir);
            // The port is not fixed here; SetConnectionString reads it back from m_server.Port,
            // and the rows the tests query come from setup.sql.
            m_server = new StubProcess("SqlServer", "0", m_dataDir, "--script", Path.Combine(AppContext.BaseDirectory, "Data", "setup.sql"));
            SetConnectionString(true);
        }

        /// <summary>Writes OEMConn to the stand-in's OEM catalog, or removes it.</summary>
        public void SetConnectionString(bool present)
        {
            Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Removing first means each call leaves exactly one OEMConn entry, or none.
            cfg.ConnectionStrings.ConnectionStrings.Remove("OEMConn");
            if (present)
                cfg.ConnectionStrings.ConnectionStrings.Add(new ConnectionStringSettings("OEMConn",
                    "Data Source=127.0.0.1," + m_server.Port + ";Initial Catalog=OEM;User ID=sa;Password=sa"));
            cfg.Save(ConfigurationSaveMode.Modified);
            // Without the refresh, ConfigurationManager would keep serving its cached section, and
            // this process would not see the change.
            ConfigurationManager.RefreshSection("connectionStrings");
        }

        public void Dispose()
        {
            m_server.Dispose();
            Directory.Delete(m_dataDir, true);
        }
    }

    /// <summary>
    /// IClassFixture makes xUnit build one StandInDatabase for every test here and pass it to the
    /// constructor.
    /// </summary>
    public class DataAccessTests : IClassFixture<StandInDatabase>
    {
        private readonly StandInDatabase m_db;

        public DataAccessTests(StandInDatabase db)
        {
            m_db = db;
        }

        [Fact]
        public void SqlServerAccessorRunsANonQueryFillsADatasetAndReturnsAScalar()
        {
            IDataAccess dataAccess = DataAccessFactory.GetDataAccessor(DBType.SQLServer);

            dataAccess.ExecuteNonQuery("insert into TargetCopy (TargetName, Port) select TargetName, Port from Targets");

            DataTable copy = dataAccess.GetDataset("select TargetName, Port from TargetCopy order by TargetName").Tables[0];
            Assert.Equal(new[] { "db1.example.com:1521", "db2.example.com:1522" },
                copy.Rows.Cast<DataRow>().Select(r => r["TargetName"] + ":" + r["Port"]));
            Assert.Equal(2, Convert.ToInt32(dataAccess.GetScaler("select count(*) from TargetCopy")));
            // A query that matches no row gives null, not an empty string.
            Assert.Null(dataAccess.GetScaler("select TargetName from Targets where Port is null"));
        }

        [Fact]
        public void AMissingOEMConnThrowsNullReference()
        {
            m_db.SetConnectionString(false);
            try
            {
                // The exception is expected from GetDataAccessor itself, before any query runs.
                Assert.Throws<NullReferenceException>(() => DataAccessFactory.GetDataAccessor(DBType.SQLServer));
            }
            finally
            {
                // Restoring in finally keeps the shared fixture usable for the other test, even
                // when the assertion fails.
                m_db.SetConnectionString(true);
            }
        }
    }
}
