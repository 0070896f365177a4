using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TestCommon;
using Xunit;

namespace ADDMSource.Tests
{
    /// <summary>001 in prestaged mode: staged result files loaded into the SQL Server stand-in set up by 001's schema script.</summary>
    public class PrestagedTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own folder; the "N"
        /// format gives 32 hex digits without hyphens.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "ADDMSource.Tests", Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Writes a results/result document containing a headings list followed by one row element
        /// per row. The staging folder must already exist, otherwise Save throws.
        /// </summary>
        private void Stage(string file, string[] headings, params string[][] rows)
        {
            var result = new XElement("result", new XElement("headings", headings.Select(h => new XElement("heading", h))));
            // Each value becomes an element named after the heading at the same index, and a null
            // value becomes <void/>. For example, {"h2","beta",null,...} gives
            // <key>h2</key><name>beta</name><void/>. A row longer than the headings would throw at
            // headings[i].
            result.Add(rows.Select(r => new XElement("row", r.Select((v, i) => v == null ? new XElement("void") : new XElement(headings[i], v)))));
            new XDocument(new XElement("results", result)).Save(Path.Combine(m_folder, "staging", file));
        }

        /// <summary>Runs 001 on a settings file without a server section, the prestaged case, against a fresh SQL Server stand-in.</summary>
        private int Prestaged(StubProcess sql, out string output, out string connectionString)
        {
            connectionString = "Data Source=127.0.0.1," + sql.Port + ";Initial Catalog=ADDMStaging;User ID=sa;Password=staging;Encrypt=False";
            XDocument settings = XDocument.Load(ProgramRunner.ShippedSettingsFile);
            // Removing the server element is what selects the prestaged case. Element returns null
            // when the element is absent, so this line relies on the shipped file having it.
            settings.Root.Element("server").Remove();
            settings.Root.Element("database").SetAttributeValue("connection-string", connectionString);
            settings.Root.Element("staging").SetAttributeValue("path", Path.Combine(m_folder, "staging"));
            string settingsFile = Path.Combine(m_folder, "settings.xml");
            settings.Save(settingsFile);
            // Only -x is passed, so the connection string and staging path both come from the
            // rewritten file.
            return ProgramRunner.Run(out output, "-x", settingsFile);
        }

        private StubProcess SqlServer()
        {
            string script = Path.Combine(StubProcess.RepositoryRoot, "001_ADDMSource", "BrivirenADDMStaging.sql");
            return new StubProcess("SqlServer", "0", Path.Combine(m_folder, "data"), "--script", script);
        }

        [Fact]
        public void PrestagedLoadsTheStagedFilesAndRecordsRowCountsAndState()
        {
            Directory.CreateDirectory(Path.Combine(m_folder, "staging"));
            Stage("Host.xml", new[] { "key", "name", "os", "ram", "last_update_success" },
                new[] { "h1", "alpha", "Linux", "2048", "Mon Mar  4 14:07:09 2024" },
                new[] { "h2", "beta", null, "4096", "Tue Mar 5 08:00:00 2024" });
            Stage("SoftwareInstance.xml", new[] { "host_key", "type", "version", "product_version" }, new[] { "h1", "Apache HTTPD", "2.4", "2.4.58" });

            using (var sql = SqlServer())
            {
                string output, connectionString;
                Assert.Equal(0, Prestaged(sql, out output, out connectionString));
                // The run must report the two staged host rows before the tables are checked.
                Assert.Contains("Imported 2 rows into table ADDMHost", output);

                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    var hosts = new List<object[]>();
                    // ORDER BY HostKey makes hosts[0] the h1 row and hosts[1] the h2 row, whatever
                    // the insert order was.
                    using (var reader = new SqlCommand("SELECT HostKey, Name, OperatingSystem, Memory, LastScanned FROM dbo.ADDMHost ORDER BY HostKey", connection).ExecuteReader())
                        while (reader.Read())
                        {
                            var row = new object[5];
                            reader.GetValues(row);
                            hosts.Add(row);
                        }
                    // The staged text comes back typed: "2048" reads as a long, and "Mon Mar  4
                    // 14:07:09 2024", with its day padded by a space, reads as 2024-03-04
                    // 14:07:09.
                    Assert.Equal(new object[] { "h1", "alpha", "Linux", 2048L, new DateTime(2024, 3, 4, 14, 7, 9) }, hosts[0]);
                    // The null os value, staged as <void/>, reads back as DBNull.
                    Assert.Equal(new object[] { "h2", "beta", DBNull.Value, 4096L, new DateTime(2024, 3, 5, 8, 0, 0) }, hosts[1]);

                    var configuration = new Dictionary<string, object[]>();
                    using (var reader = new SqlCommand("SELECT Property, Value, Created, LastUpdate FROM dbo.ADDMStagingDatabaseConfiguration", connection).ExecuteReader())
                        while (reader.Read())
                            configuration[reader.GetString(0)] = new object[] { reader.GetString(1), reader.GetDateTime(2), reader.GetDateTime(3) };
                    Assert.Equal("2", configuration["ADDMHost"][0]);
                    Assert.Equal("1", configuration["ADDMSoftwareInstance"][0]);
                    // "running" made the row before the load, "success" updated it after.
                    Assert.Equal("success", configuration["StagingState"][0]);
                    // Index 2 is LastUpdate and index 1 is Created; the strict comparison needs
                    // the two writes to carry different timestamps.
                    Assert.True((DateTime)configuration["StagingState"][2] > (DateTime)configuration["StagingState"][1]);
                }
            }
        }

        [Fact]
        public void ADateThatCannotBeReadFailsTheLoad()
        {
            Directory.CreateDirectory(Path.Combine(m_folder, "staging"));
            // "yesterday" is not in the date format the first test used, so this row cannot be
            // converted.
            Stage("Host.xml", new[] { "key", "name", "os", "ram", "last_update_success" }, new[] { "h1", "alpha", "Linux", "2048", "yesterday" });

            using (var sql = SqlServer())
            {
                string output, connectionString;
                // Exit code 1, the offending value echoed, and no "Imported" line all show that
                // the failure stops the run before any table is reported as loaded.
                Assert.Equal(1, Prestaged(sql, out output, out connectionString));
                Assert.Contains("yesterday", output);
                Assert.DoesNotContain("Imported", output);
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(m_folder))
                Directory.Delete(m_folder, true);
        }
    }
}
