/*
 * Runs the importer's entry point in-process against a broker site described by a JSON file, then
 * checks its console output, exit code and the ACL XML it writes. Run copies the sample site into
 * a per-test temp folder and can rewrite one piece of text to set up a scenario. It then points
 * the SiteModel environment variable at the copy, resets GlobalSettings and captures Console.Out
 * around the Main call. Application and Users read the written file back with XPath. SiteModel.Get
 * exposes machine state after the run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using Citrix.Broker.Admin.SDK;
using TestCommon;
using Welrotec.Compliance.Importer.XenAppAgent;
using Xunit;

// Main, its settings, the console and the stand-in's site file are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XenApp.Tests
{
    public class ImportTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own folder; Dispose
        /// removes it.
        /// </summary>
        private readonly string m_Dir = Directory.CreateTempSubdirectory("xenapp").FullName;
        /// <summary>
        /// Set by Run from Main's return value, so a test can assert the exit code after Run has
        /// returned the output text.
        /// </summary>
        private int m_ExitCode;

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        private string OutputFile { get { return Path.Combine(m_Dir, "acl.xml"); } }

        /// <summary>Runs Main against a fresh copy of the stand-in's sample site, with one text replaced, and returns what it printed.</summary>
        private string Run(string p_Replace, string p_With, params string[] p_Arguments)
        {
            string site = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BrokerSite.json"));
            string siteFile = Path.Combine(m_Dir, "site.json");
            // A null p_Replace keeps the sample unchanged. Otherwise string.Replace swaps every
            // occurrence, so the search text must hit only the intended spot.
            File.WriteAllText(siteFile, p_Replace == null ? site : site.Replace(p_Replace, p_With));
            Environment.SetEnvironmentVariable(SiteModel.FileVariable, siteFile);
            // GlobalSettings are static, so they are reset before each run to keep one test's
            // values from reaching the next.
            GlobalSettings.OverrideFarmName = null;
            GlobalSettings.XenAppServers = null;
            GlobalSettings.RemoteRegistryCheck = false;

            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // Main is taken as the assembly's entry point and invoked by reflection, with the
                // argument array as its single parameter; the cast needs Main to return int.
                m_ExitCode = (int)typeof(AclImporter).Assembly.EntryPoint.Invoke(null, new object[] { p_Arguments });
            }
            finally
            {
                // Restoring in finally sends later output to the real console even if Main throws.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        private XmlElement Application(string p_Name)
        {
            var document = new XmlDocument();
            document.Load(OutputFile);
            // The name is spliced into the XPath as it is, so it must not contain a single quote;
            // an absent application gives null.
            return (XmlElement)document.SelectSingleNode("/AclMappings/Application[@AppID='" + p_Name + "']");
        }

        private static string[] Users(XmlElement p_Application)
        {
            // Each User child becomes "UserName|DesktopGroupID|ApplicationGroupID" in document
            // order; an absent attribute gives an empty field, as in "name||group-uuid".
            return p_Application.SelectNodes("User").Cast<XmlElement>()
                .Select(u => u.GetAttribute("UserName") + "|" + u.GetAttribute("DesktopGroupID") + "|" + u.GetAttribute("ApplicationGroupID")).ToArray();
        }

        [Theory]
        [InlineData]
        [InlineData("-h")]
        [InlineData("-d", "Data Source=db;User ID=sa;Password=hunter2", "-h")]
        public void ShowsUsage(params string[] p_Arguments)
        {
            // No arguments, -h alone, or -h after other options all print usage and return 0
            // without fetching anything.
            string output = Run(null, null, p_Arguments);

            Assert.Equal(0, m_ExitCode);
            Assert.Contains("ImportXenAppData.exe -s <Controller[,Controller...]>", output);
            Assert.DoesNotContain("Fetching applications", output);
            // The logged arguments hide the connection string's password.
            Assert.DoesNotContain("hunter2", output);
        }

        [Fact]
        public void WritesTheEnabledApplicationsWithTheirUsersAndServers()
        {
            // -s names the controller, -o the output file and -f the farm name that every
            // Application element carries.
            Run(null, null, "-s", "localhost", "-o", OutputFile, "-f", "Farm A");

            var document = new XmlDocument();
            document.Load(OutputFile);
            var applications = document.SelectNodes("/AclMappings/Application").Cast<XmlElement>().ToList();
            // The sequence comparison fixes both which applications are written and their order in
            // the file.
            Assert.Equal(new[] { "Notepad", "Editor", "Calculator" }, applications.Select(a => a.GetAttribute("AppID")));
            Assert.All(applications, a => Assert.Equal("Farm A", a.GetAttribute("FarmName")));
            // bob is included and excluded by the access policy rule of the first group.
            Assert.Equal(new[] { @"CORP\alice|11111111-1111-1111-1111-111111111111|" }, Users(Application("Notepad")));
            // The Server element carries the uuid of the desktop group the application is served
            // from.
            Assert.Equal("11111111-1111-1111-1111-111111111111", ((XmlElement)Application("Notepad").SelectSingleNode("Server")).GetAttribute("DesktopGroupUuid"));
            // Calculator reaches the second group only through its application group.
            Assert.Equal(new[] { @"CORP\dave||33333333-3333-3333-3333-333333333333", @"CORP\carol|22222222-2222-2222-2222-222222222222|33333333-3333-3333-3333-333333333333" },
                Users(Application("Calculator")));
            Assert.Equal("22222222-2222-2222-2222-222222222222", ((XmlElement)Application("Calculator").SelectSingleNode("Server")).GetAttribute("DesktopGroupUuid"));
        }

        [Fact]
        public void AnUnreachableControllerIsReportedAsAFarmWithoutApplications()
        {
            // A controller name the site file does not know is reported as unreachable, then as an
            // empty farm, and no output file is written.
            string output = Run(null, null, "-s", "ddc9", "-o", OutputFile);

            Assert.Contains("The server 'ddc9' doesn't exists or cannot be contacted.", output);
            Assert.Contains("Citrix farm 'ddc9' contains no published resources.", output);
            Assert.False(File.Exists(OutputFile));
        }

        [Fact]
        public void PostsTheXmlToTheBeaconWithTheCredentialsGiven()
        {
            string posts = Path.Combine(m_Dir, "posts");
            // The Beacon stub accepts only the user and password given here and stores each
            // accepted post as a numbered file in posts.
            using (var beacon = new StubProcess("Beacon", "0", posts, "ann", "secret"))
            {
                Run(null, null, "-s", "localhost", "-o", OutputFile, "-url", "http://127.0.0.1:" + beacon.Port + "/acl", "-user", "ann", "-pass", "secret");
            }

            Assert.Equal(0, m_ExitCode);
            var posted = new XmlDocument();
            posted.LoadXml(File.ReadAllText(Path.Combine(posts, "post1.xml")));
            var saved = new XmlDocument();
            saved.Load(OutputFile);
            // Comparing OuterXml of the two parsed documents shows the posted body is the same XML
            // as the saved file.
            Assert.Equal(saved.OuterXml, posted.OuterXml);
        }

        [Fact]
        public void ABeaconRefusingTheCredentialsFailsTheRun()
        {
            string posts = Path.Combine(m_Dir, "posts");
            string output;
            using (var beacon = new StubProcess("Beacon", "0", posts, "ann", "secret"))
            {
                output = Run(null, null, "-s", "localhost", "-url", "http://127.0.0.1:" + beacon.Port + "/acl", "-user", "ann", "-pass", "wrong");
            }

            // A refused post makes the run exit with 1, the status code shows in the output, and
            // the stub stores nothing.
            Assert.Equal(1, m_ExitCode);
            Assert.Contains("401", output);
            Assert.Empty(Directory.GetFiles(posts));
        }

        [Fact]
        public void PowersOnOneMachineOfAGroupWithAllMachinesOff()
        {
            string output = Run(null, null, "-s", "localhost", "-o", OutputFile);

            // The machines are read after Main has run, so any power action it took is visible
            // here.
            var machines = SiteModel.Get("localhost").Machines;
            // Only one machine of the group is turned on; its sibling stays off.
            Assert.Equal(PowerState.On, machines.Single(m => m.Uid == 201).PowerState);
            Assert.Equal(PowerState.Off, machines.Single(m => m.Uid == 202).PowerState);
            // The evidence pass then reads the application from the machine turned on.
            Assert.Contains(@"Attempting to resolve file properties from '\\127.0.0.12\C$\Windows\System32\calc.exe'", output);
        }

        [Theory]
        [InlineData(@"""C:\\Windows\\notepad.exe""", @"""""")] // an application with no executable
        [InlineData(null, null, "-r", "true")] // no remote registry can be read here
        public void AnApplicationOrRegistryThatCannotBeReadLeavesTheOtherGroupsResolved(string p_Replace, string p_With, params string[] p_Arguments)
        {
            // The extra arguments follow the common ones. In the first case the executable path in
            // the site file becomes an empty string.
            string output = Run(p_Replace, p_With, new[] { "-s", "localhost", "-o", OutputFile }.Concat(p_Arguments).ToArray());

            Assert.Equal(0, m_ExitCode);
            // The calculator file is still resolved from the other group, so the failure stays
            // within its own group.
            Assert.Contains(@"Attempting to resolve file properties from '\\127.0.0.12\C$\Windows\System32\calc.exe'", output);
        }

        [Fact]
        public void AGroupWhoseMachinesCannotBePoweredOnIsSkipped()
        {
            // Dropping TurnOn from the group that publishes Calculator leaves its machines with no
            // way to be powered on.
            string output = Run("\"SupportedPowerActions\": [ \"TurnOn\", \"TurnOff\" ], \"PublishedApplications\": [ \"Calculator\" ]",
                "\"SupportedPowerActions\": [ \"TurnOff\" ], \"PublishedApplications\": [ \"Calculator\" ]", "-s", "localhost", "-o", OutputFile);

            Assert.Contains(@"CORP\XA02 doesn't support power on command.", output);
            Assert.Contains(@"CORP\XA03 doesn't support power on command.", output);
            // No file of that group is read, yet Calculator is still written to the output.
            Assert.DoesNotContain(@"\\127.0.0.12\", output);
            Assert.All(SiteModel.Get("localhost").Machines.Where(m => m.DesktopGroupUid == 2), m => Assert.Equal(PowerState.Off, m.PowerState));
            Assert.NotNull(Application("Calculator"));
        }

        [Fact]
        public void ReadsTheInstallerEvidenceOfAnAppVPackage()
        {
            // An App-V package is a zip holding the registry hive Registry.dat; the stand-in's
            // empty hive is filled with hivexsh.
            string package = Path.Combine(m_Dir, "package");
            Directory.CreateDirectory(package);
            string hive = Path.Combine(package, "Registry.dat");
            // The hive starts as a copy of an empty template, so every key below has to be
            // created.
            File.Copy(Path.Combine(StubProcess.RepositoryRoot, "stubs", "offreg", "empty.hiv"), hive);
            var hivexsh = Process.Start(new ProcessStartInfo("hivexsh", "-w \"" + hive + "\"") { RedirectStandardInput = true, UseShellExecute = false });
            // The key path is split on backslashes, and each part becomes "add part" then "cd
            // part", building the nested keys one level at a time. setval 3 then sets the three
            // named string values, and commit writes the hive.
            hivexsh.StandardInput.Write(string.Join("\n", @"REGISTRY\MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{Editor}".Split('\\').Select(k => "add " + k + "\ncd " + k))
                + "\nsetval 3\nDisplayName\nstring:Sample Editor\nDisplayVersion\nstring:2.5.1\nPublisher\nstring:Sample Soft\ncommit\n");
            // Closing standard input ends the command stream so the tool can exit; a nonzero exit
            // code means the hive was not written.
            hivexsh.StandardInput.Close();
            hivexsh.WaitForExit();
            Assert.Equal(0, hivexsh.ExitCode);
            string appv = Path.Combine(m_Dir, "Editor.appv");
            // Zipping the folder puts Registry.dat at the archive's root.
            ZipFile.CreateFromDirectory(package, appv);

            // The site's bare package name is replaced by the full path of the zip just built.
            Run("\"Editor.appv\"", "\"" + appv + "\"", "-s", "localhost", "-o", OutputFile);

            XmlElement editor = Application("Editor");
            // FoundEvidence and the MsiData values show the data came from the uninstall entry
            // written into the hive.
            Assert.Equal("true", editor.GetAttribute("FoundEvidence"));
            var msiData = (XmlElement)editor.SelectSingleNode("MsiData");
            Assert.Equal(new[] { "Sample Editor", "2.5.1", "Sample Soft" },
                new[] { msiData.GetAttribute("DisplayName"), msiData.GetAttribute("Version"), msiData.GetAttribute("Publisher") });
        }
    }
}
