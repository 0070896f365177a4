using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using TestCommon;
using Xunit;

namespace ADDMSource.Tests
{
    /// <summary>001 in stage mode against the discovery server stand-in: no database is needed.</summary>
    public class DiscoveryServerTests : IDisposable
    {
        // Nothing listens there: stage mode must not open the database.
        private const string NoDatabase = "Data Source=127.0.0.1,1;Initial Catalog=ADDMStaging;Connect Timeout=2";

        /// <summary>
        /// A GUID subfolder keeps each test's staged files apart, so files left by one test cannot
        /// satisfy another test's assertions.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "ADDMSource.Tests", Guid.NewGuid().ToString("N"));

        public static string NodesFile
        {
            get { return Path.Combine(StubProcess.RepositoryRoot, "stubs", "ADDMServer", "nodes.txt"); }
        }

        private int Stage(StubProcess addm, out string output, string settingsFile, params string[] args)
        {
            return ProgramRunner.Run(out output, new[] { "-x", settingsFile, "-m", "stage", "-s", "127.0.0.1:" + addm.Port, "-f", m_folder, "-c", NoDatabase }.Concat(args).ToArray());
        }

        [Fact]
        public void StageWritesOneFilePerMappingWithoutADatabase()
        {
            using (var addm = new StubProcess("ADDMServer", "0", NodesFile))
            {
                string output;
                Assert.Equal(0, Stage(addm, out output, ProgramRunner.ShippedSettingsFile));
                Assert.Contains("Import completed successfully.", output);
                // Assert.Equal compares the sequences in order, so Host.xml must hold exactly
                // these three name elements in this order.
                Assert.Equal(new[] { "alpha", "beta", "gamma" }, XDocument.Load(Path.Combine(m_folder, "Host.xml")).Descendants("name").Select(e => e.Value));
                Assert.Equal(3, XDocument.Load(Path.Combine(m_folder, "SoftwareInstance.xml")).Descendants("row").Count());
            }
        }

        [Fact]
        public void TurningOffTheCertificateCheckLeavesOtherRequestsChecked()
        {
            XDocument settings = XDocument.Load(ProgramRunner.ShippedSettingsFile);
            // Only the https-check-server-certificate attribute of the server element changes.
            // Everything else stays as shipped.
            settings.Root.Element("server").SetAttributeValue("https-check-server-certificate", "false");
            string settingsFile = Path.Combine(m_folder, "settings.xml");
            settings.Save(settingsFile);

            using (var addm = new StubProcess("ADDMServer", "0", NodesFile))
            {
                string output;
                Assert.Equal(0, Stage(addm, out output, settingsFile));
                // The run must leave the process-wide validation callback of ServicePointManager
                // null, so switching off the check must not be done globally.
                Assert.Null(System.Net.ServicePointManager.ServerCertificateValidationCallback);
            }
        }

        [Fact]
        public void AWrongPasswordEndsTheRunWithThePasswordMessage()
        {
            using (var addm = new StubProcess("ADDMServer", "0", NodesFile))
            {
                string output;
                // The exit code must be 1 and no Importing line may appear, so a wrong -p password
                // ends the run before any mapping starts.
                Assert.Equal(1, Stage(addm, out output, ProgramRunner.ShippedSettingsFile, "-p", "wrong"));
                Assert.Contains("Check the username and password for the discovery server.", output);
                Assert.DoesNotContain("Importing", output);
            }
        }

        [Fact]
        public void AnErrorDigitFromTheServerFailsTheMappingWithoutARetry()
        {
            XDocument settings = XDocument.Load(ProgramRunner.ShippedSettingsFile);
            settings.Descendants("query").First().Value = "search Host";
            string settingsFile = Path.Combine(m_folder, "settings.xml");
            settings.Save(settingsFile);

            using (var addm = new StubProcess("ADDMServer", "0", NodesFile))
            {
                string output;
                Assert.Equal(1, Stage(addm, out output, settingsFile));
                Assert.Contains("The discovery server query failed: The discovery server has no formatter for the query result.", output);
                // Exactly one Importing Hosts line and no attempts-remaining text show that the
                // failing mapping ran once. The missing Software instances line shows the run
                // stopped there. The regex escapes the dot so that it matches literally.
                Assert.Single(Regex.Matches(output, @"Importing Hosts\."));
                Assert.DoesNotContain("attempt(s) remaining", output);
                Assert.DoesNotContain("Importing Software instances.", output);
            }
        }

        public DiscoveryServerTests()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }
    }
}
