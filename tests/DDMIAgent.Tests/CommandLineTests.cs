/*
 * Checks that a run without the -d database option prints its usage to standard error and nothing
 * to standard output.
 */
using Xunit;

namespace DDMIAgent.Tests
{
    public class CommandLineTests
    {
        [Fact]
        public void AMissingDatabaseOptionPrintsTheUsageAndDoesNothing()
        {
            string errors;
            string output = ProgramRunner.Run(out errors, "-s", "/no/such/folder", "-n", "3");

            Assert.Equal("", output);
            Assert.StartsWith("Required Parameters:", errors);
        }
    }
}
