/*
 * Drives the staging importer's Main in-process against a CMDB stub process and a SQL Server stub
 * process. It checks option handling, schema generation and the import modes stage, stream, staged
 * and prestaged. Run captures console output and returns Main's exit code. SqlServer first runs
 * Main with -g to write the schema script, then starts the database from that script. Rows reads
 * query results as pipe-joined strings, and AssertLoaded checks every staging table after a load.
 * NewFolder changes the current directory, which is process-wide like the console, so test
 * parallelization is switched off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using TestCommon;
using Welrotec.Importer.Staging.HPuCMDB;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace uCMDBStaging.Tests
{
    public class StagingTests
    {
        /// <summary>
        /// The project folder holding the settings file that the runs pass with -x.
        /// </summary>
        static readonly string Part = Path.Combine(TestCommon.StubProcess.RepositoryRoot, "005_WelrotecImporterStagingHPuCMDB");
        static readonly string SettingsFile = Path.Combine(Part, "FNMPuCMDBSettings.xml");
        /// <summary>
        /// The topology file the CMDB stub serves, which is the source of every expected value in
        /// AssertLoaded.
        /// </summary>
        static readonly string Topology = Path.Combine(StubProcess.RepositoryRoot, "stubs", "uCMDB", "topology.xml");
        /// <summary>
        /// XML namespaces for reading staged files: T for type elements such as CINode, CI and
        /// relation, P for property elements such as strProp.
        /// </summary>
        static readonly XNamespace T = "http://schemas.hp.com/ucmdb/1/types";
        static readonly XNamespace P = "http://schemas.hp.com/ucmdb/1/types/props";

        static StubProcess Cmdb(params string[] options)
        {
            // The stub takes port 0, the topology file and a user name and password; extra options
            // such as --chunk-size follow them.
            return new StubProcess("uCMDB", new[] { "0", Topology, "admin", "admin" }.Concat(options).ToArray());
        }

        // Runs uCMDBStage.Main with the arguments and gives back its exit code and console output.
        static int Run(out string output, params string[] args)
        {
            TextWriter saved = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                // The type is looked up by assembly-qualified name and its assembly's entry point
                // invoked, so Main must return int.
                Type stage = Type.GetType("Welrotec.Importer.Staging.HPuCMDB.uCMDBStage, uCMDBStaging");
                return (int)stage.Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(saved);
                // Output is read after the console is restored, so it holds everything Main
                // printed.
                output = writer.ToString();
            }
        }

        // The SQL Server stand-in with the staging database of 005's own -g script.
        static StubProcess SqlServer(string dir, out string connection)
        {
            string script = Path.Combine(dir, "schema.sql");
            // The schema comes from Main's own -g option, so the database matches what the
            // importer generates; a nonzero exit fails the test before any server starts.
            Assert.Equal(0, Run(out _, "-x", SettingsFile, "-g", script));
            var server = new StubProcess("SqlServer", "0", Path.Combine(dir, "data"), "--script", script);
            // uCMDB_Staging is the catalog the generated script creates.
            connection = "Data Source=127.0.0.1," + server.Port + ";Initial Catalog=uCMDB_Staging;User ID=sa;Password=sa";
            return server;
        }

        // The rows of a query, each as its columns joined with '|'.
        static List<string> Rows(string connection, string query)
        {
            var rows = new List<string>();
            using (var db = new SqlConnection(connection))
            {
                db.Open();
                // Rows also serves DDL and inserts: with no result set the loop adds nothing and
                // an empty list comes back.
                using (SqlDataReader reader = new SqlCommand(query, db).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var values = new string[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                            values[i] = Convert.ToString(reader.GetValue(i), System.Globalization.CultureInfo.InvariantCulture);
                        rows.Add(string.Join("|", values));
                    }
                }
            }
            return rows;
        }

        // The topology of the stand-in's data file in the tables, with row counts and the state.
        static void AssertLoaded(string db)
        {
            Assert.Equal(new[] { "0a1b2c3d-4e5f-4071-8293-a4b5c6d7e8f9|node|app01|16384|05/01/2024 10:15:00", "1b2c3d4e-5f60-4172-8394-b5c6d7e8f90a|node|db01|65536|05/02/2024 08:30:00" },
                Rows(db, "SELECT ID, Type, Name, MemorySize, LastModifiedTime FROM dbo.ci_Node ORDER BY Name"));
            Assert.Equal(new[] { "10.0.0.11", "10.0.0.12", "10.0.1.12" }, Rows(db, "SELECT Address FROM dbo.ci_IpAddress ORDER BY Address"));
            Assert.Contains("1b2c3d4e-5f60-4172-8394-b5c6d7e8f90a|4e5f6071-8293-4a05-c6d7-e8f90a1b2c3d", Rows(db, "SELECT End1, End2 FROM dbo.link_NodeIpAddress"));
            Assert.Equal(new[] { "vCPU|2|2400.5|True", "Xeon Gold 6230|20|2100|False", "Xeon Gold 6230|20|2100|False" },
                Rows(db, "SELECT Name, CoreNumber, CpuClockSpeed, IsVirtual FROM dbo.ci_CPU ORDER BY CoreNumber"));
            Assert.Equal(3, Rows(db, "SELECT End1 FROM dbo.link_ComputerCPU").Count);
            // The configuration table holds SchemaVersion, StagingState and a row count per table.
            // Ordinal sorting puts uppercase first, so "SchemaVersion" and "StagingState" come
            // before "ci_CPU" whatever order the query returns.
            Assert.Equal(new[] { "SchemaVersion|1.3", "StagingState|success", "ci_CPU|3", "ci_IpAddress|3", "ci_Node|2", "link_ComputerCPU|3", "link_NodeIpAddress|3" },
                Rows(db, "SELECT Property, Value FROM dbo.uCMDBStagingDatabaseConfiguration").OrderBy(r => r, StringComparer.Ordinal));
        }

        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ucmdbstaging-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Making the new folder the current directory means anything written relative to it
            // lands here, not in an earlier test's folder.
            Environment.CurrentDirectory = dir;
            return dir;
        }

        [Fact]
        public void HelpShowsTheOptionsAndEndsWithMinusOne()
        {
            NewFolder();
            // Help ends with -1, not 0.
            Assert.Equal(-1, Run(out string output, "-h"));
            Assert.Contains("-g <file>", output);
            Assert.Contains("-m <method>", output);
        }

        [Fact]
        public void TheLoggedCommandLineHidesAPwdPassword()
        {
            NewFolder();
            // The password is given in the Pwd= form, so this checks that form is hidden as well
            // as Password=.
            Assert.Equal(-1, Run(out string output, "-c", "Server=127.0.0.1;Pwd=secret", "-h"));
            Assert.DoesNotContain("secret", output);
        }

        [Theory]
        [InlineData("-m", "bogus")]
        [InlineData("-s", "127.0.0.1:8080/ucmdb")]
        public void ABadOptionValueMakesCreateReturnNullWithStatusOne(string option, string value)
        {
            NewFolder();
            // Settings.Create is called directly. An unknown -m method, or a -s value carrying a
            // path, makes it return null and set status to 1.
            Assert.Null(Settings.Create(new[] { "-x", SettingsFile, option, value }, out int status));
            Assert.Equal(1, status);
        }

        [Fact]
        public void AJmxConnectionWithoutAQueryLeavesTheProcessCertificateCheck()
        {
            NewFolder();
            // A connection built without any query reads no bytes and leaves the process-wide
            // certificate callback unset.
            Assert.Equal(0, new uCMDBJMXConsoleConnection("https", 1, "127.0.0.1", "admin", "admin", 5, false).BytesRead);
            Assert.Null(ServicePointManager.ServerCertificateValidationCallback);
        }

        [Fact]
        public void GenerateWritesTheSchemaScriptToAFileAndToTheConsole()
        {
            string file = Path.Combine(NewFolder(), "schema.sql");
            Assert.Equal(0, Run(out _, "-x", SettingsFile, "-g", file));
            string script = File.ReadAllText(file);
            Assert.Contains("EXECUTE ('CREATE DATABASE uCMDB_Staging')", script);
            Assert.Contains("CREATE TABLE dbo.uCMDBStagingDatabaseConfiguration", script);
            Assert.Contains("CREATE PROCEDURE [dbo].[SetuCMDBStagingDatabaseConfiguration]", script);
            Assert.Contains("EXEC dbo.SetuCMDBStagingDatabaseConfiguration 'SchemaVersion', '1.3'", script);
            // The table definitions are matched with \n line breaks and tab indents, so the
            // generator's exact layout is part of what is checked.
            Assert.Contains("CREATE TABLE dbo.ci_Node\n(\n\tID uniqueidentifier,\n\tType nvarchar(32),\n\tName nvarchar(256),\n\tMemorySize bigint,\n\tLastModifiedTime datetime\n)", script);
            Assert.Contains("CREATE INDEX IX_ci_Node_ID ON dbo.ci_Node(ID)", script);
            Assert.Contains("CREATE TABLE dbo.ci_CPU\n(\n\tID uniqueidentifier,\n\tName nvarchar(128),\n\tCoreNumber int,\n\tCpuClockSpeed float,\n\tIsVirtual bit\n)", script);
            Assert.Contains("CREATE TABLE dbo.link_ComputerCPU\n(\n\tEnd1 uniqueidentifier,\n\tEnd2 uniqueidentifier\n)", script);
            // link_ComputerCPU gets no index, while ci_Node gets one on ID.
            Assert.DoesNotContain("IX_link_ComputerCPU", script);
            Assert.Contains("CREATE VIEW [dbo].[NodeCPU]", script);

            // A file name of "-" writes the same script to the console, and the output must
            // contain it whole.
            Assert.Equal(0, Run(out string output, "-x", SettingsFile, "-g", "-"));
            Assert.Contains(script, output);
        }
    
        [Fact]
        public void StageWritesOneXmlFilePerMapping()
        {
            string dir = NewFolder();
            using (StubProcess cmdb = Cmdb())
            {
                // stage needs no database: it pulls each mapping's result and writes one XML file
                // per mapping into the -f folder.
                Assert.Equal(0, Run(out _, "-x", SettingsFile, "-s", "127.0.0.1:" + cmdb.Port, "-m", "stage", "-f", dir));
            }
            XElement nodes = XElement.Load(Path.Combine(dir, "Nodes.xml"));
            // The CINode labelled Node holds one CI per node, each with a single strProp whose
            // value is the node's name.
            Assert.Equal(new[] { "app01", "db01" }, nodes.Descendants(T + "CINode").Single(n => (string)n.Element(T + "label") == "Node")
                .Descendants(T + "CI").Select(ci => ci.Descendants(P + "strProp").Single().Element(P + "value").Value));
            Assert.Equal(3, nodes.Descendants(T + "CINode").Single(n => (string)n.Element(T + "label") == "IpAddress").Descendants(T + "CI").Count());
            Assert.Equal(3, nodes.Descendants(T + "relation").Count());
            XElement cpus = XElement.Load(Path.Combine(dir, "CPUs.xml"));
            Assert.Equal(3, cpus.Descendants(T + "CI").Count());
            Assert.Equal(3, cpus.Descendants(T + "relation").Count());
        }
    
        [Fact]
        public void AChunkThatFailsIsPulledAgain()
        {
            string dir = NewFolder();
            string output;
            // The stub splits results into chunks of 3 and makes chunk 2 fail.
            using (StubProcess cmdb = Cmdb("--chunk-size", "3", "--fail-chunk", "2"))
            {
                Assert.Equal(0, Run(out output, "-x", SettingsFile, "-s", "127.0.0.1:" + cmdb.Port, "-m", "stage", "-f", dir));
            }
            Assert.Contains("Chunk 2 is not ready", output);
            XElement nodes = XElement.Load(Path.Combine(dir, "Nodes.xml"));
            // All 5 CIs, 2 nodes plus 3 addresses, still arrive, so the failed chunk was fetched
            // again.
            Assert.Equal(5, nodes.Descendants(T + "CI").Count());
            Assert.Equal(3, nodes.Descendants(T + "relation").Count());
        }

        [Fact]
        public void AnUnknownQueryNameStopsTheImport()
        {
            string dir = NewFolder();
            string settings = Path.Combine(dir, "settings.xml");
            // The query is renamed in a copy of the settings file, so the stub does not know the
            // new name.
            File.WriteAllText(settings, File.ReadAllText(SettingsFile).Replace("FNMP_Nodes", "FNMP_Missing"));
            string output;
            using (StubProcess cmdb = Cmdb())
            {
                Assert.Equal(1, Run(out output, "-x", settings, "-s", "127.0.0.1:" + cmdb.Port, "-m", "stage", "-f", dir));
            }
            Assert.Contains("Query FNMP_Missing does not exist", output);
            // The import stops before either mapping's file is written.
            Assert.False(File.Exists(Path.Combine(dir, "Nodes.xml")));
            Assert.False(File.Exists(Path.Combine(dir, "CPUs.xml")));
        }
    
        [Fact]
        public void StreamLoadsAChunkedResultIntoTheTables()
        {
            string dir = NewFolder();
            using (StubProcess sql = SqlServer(dir, out string db))
            using (StubProcess cmdb = Cmdb("--chunk-size", "3"))
            {
                // stream loads straight into the tables. With a chunk size of 3 the result arrives
                // in 3 chunks, and no staged file is left in the folder.
                Assert.Equal(0, Run(out string output, "-x", SettingsFile, "-s", "127.0.0.1:" + cmdb.Port, "-c", db, "-m", "stream", "-f", dir));
                Assert.Contains("The result comes in 3 chunks.", output);
                AssertLoaded(db);
                Assert.False(File.Exists(Path.Combine(dir, "Nodes.xml")));
            }
        }

        [Fact]
        public void NodeCPUCountsTheCPUsWithoutAVirtualFlag()
        {
            using (StubProcess sql = SqlServer(NewFolder(), out string db))
            {
                // The CPU and link tables are replaced with int-keyed versions that add
                // LogicalCPUCount, so the NodeCPU view can be checked on hand-made rows.
                Rows(db, "DROP TABLE dbo.ci_CPU");
                Rows(db, "CREATE TABLE dbo.ci_CPU (ID int, Name nvarchar(128), CoreNumber int, LogicalCPUCount int, CpuClockSpeed float, IsVirtual bit)");
                Rows(db, "INSERT INTO dbo.ci_CPU VALUES (1, 'Xeon', 20, 40, 2100, NULL), (2, 'Xeon', 20, 40, 2100, 0), (3, 'vCPU', 2, 2, 2400, 1)");
                Rows(db, "DROP TABLE dbo.link_ComputerCPU");
                Rows(db, "CREATE TABLE dbo.link_ComputerCPU (End1 int, End2 int)");
                Rows(db, "INSERT INTO dbo.link_ComputerCPU VALUES (7, 1), (7, 2), (7, 3)");
                // Node 7 links three CPUs, and the view counts the two whose IsVirtual is NULL or
                // 0. That gives 2 processors, 20+20 = 40 cores and 40+40 = 80 logical processors.
                Assert.Equal(new[] { "7|2|40|80" }, Rows(db, "SELECT NodeID, NumberOfProcessors, NumberOfCores, NumberOfLogicalProcessors FROM dbo.NodeCPU"));
            }
        }

        [Fact]
        public void StagedWritesTheFilesAndLoadsThem()
        {
            string dir = NewFolder();
            using (StubProcess sql = SqlServer(dir, out string db))
            using (StubProcess cmdb = Cmdb())
            {
                Assert.Equal(0, Run(out string output, "-x", SettingsFile, "-s", "127.0.0.1:" + cmdb.Port, "-c", db, "-m", "staged", "-f", dir));
                // staged writes the files first, then imports each one, logging the row count and
                // the source file per table.
                Assert.Contains("Imported 2 rows into table ci_Node from file " + Path.Combine(dir, "Nodes.xml"), output);
                AssertLoaded(db);
            }
        }

        [Fact]
        public void PrestagedLoadsTheStagedFilesWithoutTheServer()
        {
            string dir = NewFolder();
            using (StubProcess cmdb = Cmdb())
            {
                // The files are staged with a CMDB stub that is disposed before any load runs.
                Assert.Equal(0, Run(out _, "-x", SettingsFile, "-s", "127.0.0.1:" + cmdb.Port, "-m", "stage", "-f", dir));
            }
            using (StubProcess sql = SqlServer(dir, out string db))
            {
                // a second load replaces the rows of the first (tables are emptied before each load)
                for (int run = 0; run < 2; run++)
                    Assert.Equal(0, Run(out _, "-x", SettingsFile, "-s", "127.0.0.1:1", "-c", db, "-m", "prestaged", "-f", dir));
                // a server element without an address makes the settings file's import a prestaged one
                string settings = Path.Combine(dir, "settings.xml");
                // The replace must match the attribute text exactly, trailing space included, or
                // the settings are left unchanged.
                File.WriteAllText(settings, File.ReadAllText(SettingsFile).Replace("address=\"127.0.0.1\" ", ""));
                // Neither -m nor -s is given, so the mode comes from the edited settings file.
                Assert.Equal(0, Run(out _, "-x", settings, "-c", db, "-f", dir));
                AssertLoaded(db);
            }
        }

        [Fact]
        public void AWrongPasswordFailsTheImportAndItsState()
        {
            string dir = NewFolder();
            using (StubProcess sql = SqlServer(dir, out string db))
            using (StubProcess cmdb = Cmdb())
            {
                // -p gives a wrong password. The run exits with 1, records StagingState as failed
                // and loads no rows.
                Assert.Equal(1, Run(out string output, "-x", SettingsFile, "-s", "127.0.0.1:" + cmdb.Port, "-p", "wrong", "-c", db, "-m", "stream", "-f", dir));
                Assert.Contains("Check the user name and password", output);
                Assert.Contains("StagingState|failed", Rows(db, "SELECT Property, Value FROM dbo.uCMDBStagingDatabaseConfiguration"));
                Assert.Empty(Rows(db, "SELECT ID FROM dbo.ci_Node"));
            }
        }
    }
}
