using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TestCommon;
using Xunit;

namespace ADDMSource.Tests
{
    /// <summary>001 in staged and stream mode against the discovery server and SQL Server stand-ins.</summary>
    public class StagedAndStreamTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "ADDMSource.Tests", Guid.NewGuid().ToString("N"));
        private readonly StubProcess m_sql;
        private readonly string m_connectionString;

        public StagedAndStreamTests()
        {
            string script = Path.Combine(StubProcess.RepositoryRoot, "001_ADDMSource", "BrivirenADDMStaging.sql");
            m_sql = new StubProcess("SqlServer", "0", Path.Combine(m_folder, "data"), "--script", script);
            m_connectionString = "Data Source=127.0.0.1," + m_sql.Port + ";Initial Catalog=ADDMStaging;User ID=sa;Password=staging;Encrypt=False";
        }

        private int Run(string method, string nodesFile, out string output)
        {
            using (var addm = new StubProcess("ADDMServer", "0", nodesFile))
                return ProgramRunner.Run(out output, "-x", ProgramRunner.ShippedSettingsFile, "-m", method, "-s", "127.0.0.1:" + addm.Port, "-f", Path.Combine(m_folder, "staging"), "-c", m_connectionString);
        }

        /// <summary>
        /// Opens a fresh connection on each call and returns every row as an object array sized by
        /// the query's column count.
        /// </summary>
        private List<object[]> Rows(string query)
        {
            var rows = new List<object[]>();
            using (var connection = new SqlConnection(m_connectionString))
            {
                connection.Open();
                using (var reader = new SqlCommand(query, connection).ExecuteReader())
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
            }
            return rows;
        }

        private string Configuration(string property)
        {
            // Single throws if the property is missing or repeated, so the test fails rather than
            // silently picking a row.
            return (string)Rows("SELECT Property, Value FROM dbo.ADDMStagingDatabaseConfiguration").Single(r => (string)r[0] == property)[1];
        }

        [Fact]
        public void StagedWritesTheFilesThenLoadsThem()
        {
            string output;
            Assert.Equal(0, Run("staged", DiscoveryServerTests.NodesFile, out output));
            Assert.True(File.Exists(Path.Combine(m_folder, "staging", "Host.xml")));
            Assert.True(File.Exists(Path.Combine(m_folder, "staging", "SoftwareInstance.xml")));
            // All three hosts from the shared nodes file must be loaded, in name order.
            Assert.Equal(new object[] { "alpha", "beta", "gamma" }, Rows("SELECT Name FROM dbo.ADDMHost ORDER BY Name").Select(r => r[0]));
            Assert.Equal(3, Rows("SELECT HostKey FROM dbo.ADDMSoftwareInstance").Count);
            Assert.Equal("3", Configuration("ADDMSoftwareInstance"));
            Assert.Equal("success", Configuration("StagingState"));
            Assert.Equal("0", Configuration("ImportSoftwareKey"));
        }

        [Fact]
        public void StreamLoadsTheRowsWithoutStagedFiles()
        {
            string output;
            Assert.Equal(0, Run("stream", DiscoveryServerTests.NodesFile, out output));
            // The staging subfolder under m_folder only exists if the program creates it, so its
            // absence shows stream mode wrote no files.
            Assert.False(Directory.Exists(Path.Combine(m_folder, "staging")));
            List<object[]> hosts = Rows("SELECT HostKey, Name, OperatingSystem, Memory, LastScanned FROM dbo.ADDMHost ORDER BY Name");
            // ADDM.DateTime values, one with its day padded by a space, become datetimes; a <void/> becomes NULL.
            Assert.Equal(new object[] { "5f1c0e9a2b7d4c3e", "alpha", "Debian GNU/Linux 12 (bookworm)", 8589934592L, new DateTime(2024, 3, 5, 8, 15, 0) }, hosts[0]);
            Assert.Equal(new DateTime(2024, 1, 15, 22, 40, 12), hosts[1][4]);
            Assert.Equal(new object[] { "c02d5e8f61a9b347", "gamma", DBNull.Value, 4294967296L, DBNull.Value }, hosts[2]);
            // A software row without a product version reads back with DBNull in that column.
            Assert.Equal(new object[] { "nginx Webserver", "1.22.1", DBNull.Value }, Rows("SELECT Type, Version, ProductVersion FROM dbo.ADDMSoftwareInstance WHERE Type LIKE 'nginx%'").Single());
        }

        [Theory]
        [InlineData("stream")]
        [InlineData("staged")]
        public void AWebErrorIsRetriedUpToTheAttemptsThenTheRunFails(string method)
        {
            // Without its data file the stand-in still answers the version query, but each search with 500.
            string output;
            // missing.txt is never created, so every search the program makes fails.
            Assert.Equal(1, Run(method, Path.Combine(m_folder, "missing.txt"), out output));
            // Three "Importing Hosts." lines mean the first try plus two retries; the regex
            // escapes the dot so it matches only a literal period.
            Assert.Equal(3, Regex.Matches(output, @"Importing Hosts\.").Count);
            Assert.Contains("1 attempt(s) remaining.", output);
            Assert.DoesNotContain("Importing Software instances.", output);
            // Even a failed run leaves the state row behind, set to "failed".
            Assert.Equal("failed", Configuration("StagingState"));
        }

        public void Dispose()
        {
            m_sql.Dispose();
            Directory.Delete(m_folder, true);
        }
    }
}
