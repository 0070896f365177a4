/*
 * Checks command-line handling: -h prints the usage and returns -1, and the logged command line
 * hides the database password. Options override values read from the shipped settings file, an
 * unknown method is ignored with status 0, and a server address carrying a path returns null
 * settings with status 1.
 */
using Xunit;

namespace ADDMSource.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void HelpPrintsTheUsageAndReturnsMinusOne()
        {
            string output;
            Assert.Equal(-1, ProgramRunner.Run(out output, "-h"));
            Assert.Contains("-m method", output);
            Assert.Contains("-x settings-file", output);
        }

        [Theory]
        [InlineData("Data Source=db;password=secret")]
        [InlineData("Data Source=db;PWD = secret;Encrypt=False")]
        public void TheLoggedCommandLineHidesTheDatabasePassword(string connectionString)
        {
            // Covers a lowercase "password" key and a "PWD" key with spaces around the '='; the
            // test only requires that the value never appears.
            Assert.DoesNotContain("secret", Settings.commandLineString(new[] { "-c", connectionString }));
        }

        [Fact]
        public void OptionsOverrideTheSettingsFile()
        {
            int status;
            // The -s URL is split into protocol and address, and a bare trailing slash is
            // accepted.
            Settings settings = Settings.Create(new[] { "-x", ProgramRunner.ShippedSettingsFile, "-s", "https://discovery.test/", "-m", "prestaged", "-u", "reader" }, out status);

            Assert.Equal(0, status);
            Assert.Equal("https", settings.server.protocol);
            Assert.Equal("discovery.test", settings.server.address);
            Assert.Equal("reader", settings.server.username);
            Assert.Equal(SettingsStaging.Methods.PRESTAGED, settings.staging.method);
        }

        [Fact]
        public void AnUnknownMethodLeavesTheSettingsFileMethod()
        {
            int status;
            // "upload" is not a known method, so status stays 0 and the method stays STREAM, the
            // value this test expects from the shipped file.
            Settings settings = Settings.Create(new[] { "-x", ProgramRunner.ShippedSettingsFile, "-m", "upload" }, out status);

            Assert.Equal(0, status);
            Assert.Equal(SettingsStaging.Methods.STREAM, settings.staging.method);
        }

        [Fact]
        public void AnAddressWithAPathIsRefused()
        {
            int status;
            // Unlike the trailing slash above, a path after the host makes Create refuse the
            // settings.
            Assert.Null(Settings.Create(new[] { "-x", ProgramRunner.ShippedSettingsFile, "-s", "http://discovery.test/ui/api" }, out status));
            Assert.Equal(1, status);
        }
    }
}
