using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using BRIVIRENDataExportUtility.Library;
using TestCommon;
using Xunit;

namespace DataExport.Tests
{
    /// <summary>
    /// The SQL Server stand-in with two catalogs (FNMP: WelrotecLicense, Devices; Intermediate:
    /// ExportedDevices, CopiedDevices), named in the test host's config the way a caller's app.config names them.
    /// </summary>
    public sealed class StandInDatabases : IDisposable
    {
        private readonly string m_dataDir = Path.Combine(Path.GetTempPath(), "dataexport-" + Guid.NewGuid().ToString("N"));
        private readonly StubProcess m_server;

        public StandInDatabases()
        {
            Directory.CreateDirectory(m_dataDir);
            // The setup script is read from the Data folder under the test output directory.
            m_server = new StubProcess("SqlServer", "0", m_dataDir, "--script", Path.Combine(AppContext.BaseDirectory, "Data", "setup.sql"));
            SetConnectionString("IntermediateDBConn", "Intermediate");
            SetConnectionString("FNMPDBConnection", "FNMP");
            BRIVIRENDataExportUtilityResourceLibrary.SetResourceManager(typeof(DataExportExample.Program).Assembly);
        }

        /// <summary>Writes the named connection string to the stand-in's catalog, or removes it when catalog is null.</summary>
        public void SetConnectionString(string name, string catalog)
        {
            // Opens the test host's own configuration file. Removing the name first keeps Add from
            // failing on a duplicate.
            Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            cfg.ConnectionStrings.ConnectionStrings.Remove(name);
            if (catalog != null)
                cfg.ConnectionStrings.ConnectionStrings.Add(new ConnectionStringSettings(name,
                    "Data Source=127.0.0.1," + m_server.Port + ";Initial Catalog=" + catalog + ";User ID=sa;Password=sa"));
            cfg.Save(ConfigurationSaveMode.Modified);
            // Without the refresh, ConfigurationManager would keep serving the cached
            // connectionStrings section instead of the values just saved.
            ConfigurationManager.RefreshSection("connectionStrings");
        }

        public void Dispose()
        {
            m_server.Dispose();
            Directory.Delete(m_dataDir, true);
        }
    }

    public class DataExportTests : IClassFixture<StandInDatabases>
    {
        private readonly StandInDatabases m_db;

        public DataExportTests(StandInDatabases db)
        {
            m_db = db;
        }

        private static int Count(string table)
        {
            // Runs on the catalog the SQLServer accessor opens, which is the one holding
            // ExportedDevices and CopiedDevices.
            return Convert.ToInt32(DataAccessFactory.GetDataAccessor(DBType.SQLServer).GetScaler("select count(*) from " + table));
        }

        [Fact]
        public void ExportIsRefusedByTheLicenceCheckBeforeTheTargetTableIsTouched()
        {
            // Tenant -1 is refused with a plain Exception carrying the licence message, which
            // includes its trailing space.
            Exception ex = Assert.Throws<Exception>(() => new ExportCustomViewData(-1, "Devices", "ExportedDevices"));

            Assert.Equal("You do not have license to run the Adapter ", ex.Message);
            // The count is still 1, so the licence check ran before anything was written.
            Assert.Equal(1, Count("ExportedDevices"));
        }

        [Fact]
        public void ExportForATenantWithoutALicenceRowFailsBeforeTheTargetTableIsTouched()
        {
            // A tenant with no licence row fails with a NullReferenceException, again leaving the
            // target table untouched.
            Assert.Throws<NullReferenceException>(() => new ExportCustomViewData(7, "Devices", "ExportedDevices"));

            Assert.Equal(1, Count("ExportedDevices"));
        }

        [Fact]
        public void BulkInsertCopiesTheQueryRowsFromTheBrivirenCatalogIntoTheIntermediateTable()
        {
            // The query reads Devices through the FNMP-side accessor, and the rows go into
            // CopiedDevices in the catalog named by the intermediate connection string.
            DataAccessFactory.GetBulkInsertAccessor(DBType.SQLServer).BlukInsert(
                "select ComputerName, LastInventoryDate from Devices", ConfigurationReader.GetIntermediateDBConnectionString(), "CopiedDevices");

            DataTable copied = DataAccessFactory.GetDataAccessor(DBType.SQLServer)
                .GetDataset("select ComputerName, LastInventoryDate from CopiedDevices order by ComputerName").Tables[0];
            Assert.Equal(new[] { "HOST-A", "HOST-B" }, copied.Rows.Cast<DataRow>().Select(r => (string)r["ComputerName"]));
            // After ordering, row 0 is HOST-A, and its inventory date survives the copy unchanged.
            Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 9), copied.Rows[0]["LastInventoryDate"]);
        }

        [Fact]
        public void AMissingConnectionStringNameThrowsNullReference()
        {
            // Removing the name makes the FNMP accessor throw; the finally block restores it so
            // later tests sharing the fixture still find the connection string.
            m_db.SetConnectionString("FNMPDBConnection", null);
            try
            {
                Assert.Throws<NullReferenceException>(() => DataAccessFactory.GetDataAccessor(DBType.FNMPSQLServer));
            }
            finally
            {
                m_db.SetConnectionString("FNMPDBConnection", "FNMP");
            }
        }
    }
}
