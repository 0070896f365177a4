using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Text;
using TestCommon;
using Xunit;

namespace DDMIAgent.Tests
{
    /// <summary>The SQL Server stand-in with 003's schema script, shared by the import tests.</summary>
    public sealed class StagingDatabase : IDisposable
    {
        private readonly StubProcess m_server;

        public StagingDatabase()
        {
            Folder = Path.Combine(Path.GetTempPath(), "DDMIAgent.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            string script = Path.Combine(StubProcess.RepositoryRoot, "003_WelrotecComplianceImporterDDMIAg", "DDMIStaging.sql");
            m_server = new StubProcess("SqlServer", "0", Path.Combine(Folder, "data"), "--script", script);
            ConnectionString = "Data Source=127.0.0.1," + m_server.Port + ";Initial Catalog=DDMIStaging;User ID=sa;Password=sa";
        }

        public string Folder { get; private set; }

        public string ConnectionString { get; private set; }

        /// <summary>The rows of a query, each as its columns joined with '|'.</summary>
        public List<string> Rows(string query)
        {
            var rows = new List<string>();
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                using (SqlDataReader reader = new SqlCommand(query, connection).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var values = new string[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                            values[i] = Convert.ToString(reader.GetValue(i));
                        rows.Add(string.Join("|", values));
                    }
                }
            }
            return rows;
        }

        /// <summary>A new folder holding gzip-compressed inventories (.xsf) named by the keys.</summary>
        public string InventoryFolder(Dictionary<string, string> inventories)
        {
            string folder = Path.Combine(Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (var inventory in inventories)
            {
                // Disposing the GZipStream also closes the FileStream under it, which writes the
                // gzip trailer before the agent reads the file.
                using (var gzip = new GZipStream(File.Create(Path.Combine(folder, inventory.Key)), CompressionMode.Compress))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(inventory.Value);
                    gzip.Write(bytes, 0, bytes.Length);
                }
            }
            return folder;
        }

        public void Dispose()
        {
            m_server.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Through IClassFixture, xUnit creates one StagingDatabase for all tests in this class and
    /// disposes it after the last one.
    /// </summary>
    public class ImportTests : IClassFixture<StagingDatabase>
    {
        // Written without whitespace between elements, as the agent's own files can be.
        private const string WindowsInventory =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?><inventory><hardware>" +
            "<hwIPHostName>PC1</hwIPHostName><hwHostOS>Microsoft Windows 10 Pro</hwHostOS>" +
            "<hwNICIPAddress>127.0.0.1</hwNICIPAddress><hwNICIPAddress>10.0.0.5</hwNICIPAddress>" +
            "<hwNICPhysicalAddress>001A2B3C4D5E</hwNICPhysicalAddress><hwMemTotalMB>8192</hwMemTotalMB>" +
            "<hwPhysicalDiskData_value><hwPhysicalDiskType>Fixed Disk</hwPhysicalDiskType><hwPhysicalDiskSize>100</hwPhysicalDiskSize></hwPhysicalDiskData_value>" +
            "<hwPhysicalDiskData_value><hwPhysicalDiskType>Fixed Disk</hwPhysicalDiskType><hwPhysicalDiskSize>200</hwPhysicalDiskSize></hwPhysicalDiskData_value>" +
            "<hwScanDate>2024-05-01 10:00:00</hwScanDate>" +
            "<hwOSUserProfiles_value><hwOSUserProfileName>bob</hwOSUserProfileName><hwOSUserProfileLastLogon>2024-04-30</hwOSUserProfileLastLogon></hwOSUserProfiles_value>" +
            "<hwOSUserProfiles_value><hwOSUserProfileName>alice</hwOSUserProfileName><hwOSUserProfileLastLogon>2024-04-01</hwOSUserProfileLastLogon></hwOSUserProfiles_value>" +
            "</hardware>" +
            "<dir name=\"C:\\App\"><file name=\"app.exe\" size=\"1000\"><verinfo name=\"File Version\" value=\"1.2.3\"/><verinfo name=\"Company Name\" value=\"Acme\"/></file><file name=\"readme.txt\" size=\"5\"/></dir>" +
            "<dir name=\"C:\\Windows\"><file name=\"drv.sys\" size=\"5000000000\"/><file name=\"drv.sys\" size=\"5000000000\"/></dir>" +
            "<applications><application name=\"App\" version=\"1.2\" publisher=\"Acme\"/><application name=\"Tool\" version=\"3.0\" publisher=\"Tools Inc\"/></applications>" +
            "</inventory>";

        /// <summary>
        /// Indented, unlike the Windows inventory. It has no network card, memory, scan date or
        /// user profile entries, so those columns come out empty or zero. It is reused under
        /// several file names.
        /// </summary>
        private const string LinuxInventory = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<inventory>
  <hardware>
    <hwIPHostName>pc2</hwIPHostName>
    <hwHostOS>Linux</hwHostOS>
    <hwSummaryMountPoints>3</hwSummaryMountPoints>
    <hwDiskTotalSizeMB>500</hwDiskTotalSizeMB>
    <hwOSInstalledApps_value>
      <hwOSInstalledAppName>bash</hwOSInstalledAppName>
      <hwOSInstalledAppVersion>5.1</hwOSInstalledAppVersion>
      <hwOSInstalledAppRelease>2.el9</hwOSInstalledAppRelease>
      <hwOSInstalledAppPublisher>Red Hat</hwOSInstalledAppPublisher>
      <hwOSInstalledAppPackageType>RPM</hwOSInstalledAppPackageType>
    </hwOSInstalledApps_value>
  </hardware>
  <dir name=""/usr/bin"">
    <file name=""tool.lax"" size=""10""/>
  </dir>
</inventory>";

        private readonly StagingDatabase m_database;

        public ImportTests(StagingDatabase database)
        {
            m_database = database;
        }

        /// <summary>
        /// Threads default to "2"; standard error is discarded and standard output is returned for
        /// the assertions.
        /// </summary>
        private string Run(string folder, string threads = "2")
        {
            string errors;
            return ProgramRunner.Run(out errors, "-s", folder, "-d", m_database.ConnectionString, "-n", threads);
        }

        [Fact]
        public void AFolderOfInventoriesGivesBothComputersWithTheirEvidence()
        {
            string folder = m_database.InventoryFolder(new Dictionary<string, string> { { "pc1.xsf", WindowsInventory }, { "pc2.xsf", LinuxInventory } });

            // Empty standard output means no inventory was reported as failing.
            Assert.Equal("", Run(folder));

            Assert.Equal(new[]
            {
                "pc1.xsf|PC1|Microsoft Windows 10 Pro|10.0.0.5|00:1A:2B:3C:4D:5E|1|8589934592|2|314572800|2024-05-01 10:00:00|bob",
                "pc2.xsf|pc2|Linux|||0|0|3|524288000||",
            }, m_database.Rows("SELECT InventoryFileName, ComputerName, OperatingSystem, IPAddresses, MACAddresses, NumberOfNetworkCards, TotalMemory, " +
                "NumberOfHardDrives, TotalDiskSpace, InventoryDate, LastLoggedOnUser FROM DDMIComputer WHERE InventoryFileName LIKE 'pc%' ORDER BY InventoryFileName"));
            // readme.txt does not appear while app.exe, drv.sys and tool.lax do. The duplicated
            // drv.sys appears once, and its 5000000000 size is stored as 2147483647, the Int32
            // maximum. Missing version info reads as empty.
            Assert.Equal(new[]
            {
                "pc1.xsf|C:\\App|app.exe|1000|1.2.3|Acme",
                "pc1.xsf|C:\\Windows|drv.sys|2147483647||",
                "pc2.xsf|/usr/bin|tool.lax|10||",
            }, m_database.Rows("SELECT InventoryFileName, Directory, Name, Size, FileVersion, Company FROM DDMIFileEvidence WHERE InventoryFileName LIKE 'pc%' ORDER BY InventoryFileName, Name"));
            // Applications from the applications element carry MSI evidence. A Linux package joins
            // version and release as "5.1-2.el9" and takes its evidence from the package type.
            Assert.Equal(new[]
            {
                "pc1.xsf|App|1.2|Acme|MSI",
                "pc1.xsf|Tool|3.0|Tools Inc|MSI",
                "pc2.xsf|bash|5.1-2.el9|Red Hat|RPM",
            }, m_database.Rows("SELECT InventoryFileName, DisplayName, Version, Publisher, Evidence FROM DDMIInstallerEvidence WHERE InventoryFileName LIKE 'pc%' ORDER BY InventoryFileName, DisplayName"));
        }

        [Fact]
        public void ASecondRunSkipsUnchangedFilesAndImportsNewerOnes()
        {
            string folder = m_database.InventoryFolder(new Dictionary<string, string> { { "same.xsf", LinuxInventory }, { "newer.xsf", LinuxInventory } });
            Run(folder);
            // Clears only the computer rows so the second run's writes can be seen; the
            // import-date records from the first run are kept.
            m_database.Rows("DELETE FROM DDMIComputer WHERE InventoryFileName IN ('same.xsf', 'newer.xsf')");
            string newer = Path.Combine(folder, "newer.xsf");
            // Moves only newer.xsf's write time forward one minute; same.xsf keeps the time
            // recorded by the first run.
            File.SetLastWriteTime(newer, File.GetLastWriteTime(newer).AddMinutes(1));

            Run(folder);

            Assert.Equal(new[] { "newer.xsf" }, m_database.Rows("SELECT InventoryFileName FROM DDMIComputer WHERE InventoryFileName IN ('same.xsf', 'newer.xsf')"));
        }

        [Fact]
        public void ABrokenInventoryIsReportedAndTheOthersStillImported()
        {
            string folder = m_database.InventoryFolder(new Dictionary<string, string> { { "after.xsf", LinuxInventory } });
            // Plain text rather than gzip, so this file cannot be decompressed.
            File.WriteAllText(Path.Combine(folder, "broken.xsf"), "not compressed");

            // The failure is reported on standard output, naming the file in quotes.
            Assert.Contains("There was an error while attempting to import inventory from \"broken.xsf\".", Run(folder, "1"));
            // Only the readable file gets an import-date row; the broken one gets none.
            Assert.Equal(new[] { "after.xsf" }, m_database.Rows("SELECT InventoryFileName FROM InventoryImportDate WHERE InventoryFileName IN ('after.xsf', 'broken.xsf')"));
        }

        [Fact]
        public void AThreadCountAboveTwentyImportsNothing()
        {
            string folder = m_database.InventoryFolder(new Dictionary<string, string> { { "threads.xsf", LinuxInventory } });

            // A count of 21 is rejected with this single line, and the folder's inventory is never
            // imported.
            Assert.Equal("The number of threads must be between 1 and 20." + Environment.NewLine, Run(folder, "21"));
            Assert.Empty(m_database.Rows("SELECT InventoryFileName FROM InventoryImportDate WHERE InventoryFileName = 'threads.xsf'"));
        }

        [Fact]
        public void AMissingSourceFolderIsReported()
        {
            string folder = Path.Combine(m_database.Folder, "missing");

            // A missing source folder produces only this message, with the full path in quotes.
            Assert.Equal("The specified source directory \"" + folder + "\" does not exist." + Environment.NewLine, Run(folder));
        }
    }
}
