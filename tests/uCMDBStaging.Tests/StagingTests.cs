using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TestCommon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace uCMDBStaging.Tests
{
    public class StagingTests
    {
        static readonly string Part = Path.Combine(TestCommon.StubProcess.RepositoryRoot, "005_WelrotecImporterStagingHPuCMDB");
        static readonly string SettingsFile = Path.Combine(Part, "FNMPuCMDBSettings.xml");
        static readonly string Topology = Path.Combine(StubProcess.RepositoryRoot, "stubs", "uCMDB", "topology.xml");
        static readonly XNamespace T = "http://schemas.hp.com/ucmdb/1/types";
        static readonly XNamespace P = "http://schemas.hp.com/ucmdb/1/types/props";

        static StubProcess Cmdb(params string[] options)
        {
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
                Type stage = Type.GetType("Welrotec.Importer.Staging.HPuCMDB.uCMDBStage, uCMDBStaging");
                return (int)stage.Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(saved);
                output = writer.ToString();
            }
        }

        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ucmdbstaging-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            return dir;
        }

        [Fact]
        public void HelpShowsTheOptionsAndEndsWithMinusOne()
        {
            NewFolder();
            Assert.Equal(-1, Run(out string output, "-h"));
            Assert.Contains("-g <file>", output);
            Assert.Contains("-m <method>", output);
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
            Assert.Contains("CREATE TABLE dbo.ci_Node\n(\n\tID uniqueidentifier,\n\tType nvarchar(32),\n\tName nvarchar(256),\n\tMemorySize bigint,\n\tLastModifiedTime datetime\n)", script);
            Assert.Contains("CREATE INDEX IX_ci_Node_ID ON dbo.ci_Node(ID)", script);
            Assert.Contains("CREATE TABLE dbo.ci_CPU\n(\n\tID uniqueidentifier,\n\tName nvarchar(128),\n\tCoreNumber int,\n\tCpuClockSpeed float,\n\tIsVirtual bit\n)", script);
            Assert.Contains("CREATE TABLE dbo.link_ComputerCPU\n(\n\tEnd1 uniqueidentifier,\n\tEnd2 uniqueidentifier\n)", script);
            Assert.DoesNotContain("IX_link_ComputerCPU", script);
            Assert.Contains("CREATE VIEW [dbo].[NodeCPU]", script);

            Assert.Equal(0, Run(out string output, "-x", SettingsFile, "-g", "-"));
            Assert.Contains(script, output);
        }
    
        [Fact]
        public void StageWritesOneXmlFilePerMapping()
        {
            string dir = NewFolder();
            using (StubProcess cmdb = Cmdb())
            {
                Assert.Equal(0, Run(out _, "-x", SettingsFile, "-s", "127.0.0.1:" + cmdb.Port, "-m", "stage", "-f", dir));
            }
            XElement nodes = XElement.Load(Path.Combine(dir, "Nodes.xml"));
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
            using (StubProcess cmdb = Cmdb("--chunk-size", "3", "--fail-chunk", "2"))
            {
                Assert.Equal(0, Run(out output, "-x", SettingsFile, "-s", "127.0.0.1:" + cmdb.Port, "-m", "stage", "-f", dir));
            }
            Assert.Contains("Chunk 2 is not ready", output);
            XElement nodes = XElement.Load(Path.Combine(dir, "Nodes.xml"));
            Assert.Equal(5, nodes.Descendants(T + "CI").Count());
            Assert.Equal(3, nodes.Descendants(T + "relation").Count());
        }

        [Fact]
        public void AnUnknownQueryNameStopsTheImport()
        {
            string dir = NewFolder();
            string settings = Path.Combine(dir, "settings.xml");
            File.WriteAllText(settings, File.ReadAllText(SettingsFile).Replace("FNMP_Nodes", "FNMP_Missing"));
            string output;
            using (StubProcess cmdb = Cmdb())
            {
                Assert.Equal(1, Run(out output, "-x", settings, "-s", "127.0.0.1:" + cmdb.Port, "-m", "stage", "-f", dir));
            }
            Assert.Contains("Query FNMP_Missing does not exist", output);
            Assert.False(File.Exists(Path.Combine(dir, "Nodes.xml")));
            Assert.False(File.Exists(Path.Combine(dir, "CPUs.xml")));
        }
    }
}
