/*
 * Runs the agent's entry point in-process with both Console.Out and Console.Error captured;
 * standard output is returned and standard error comes back through the out parameter. The static
 * constructor sets the process-wide current directory to a temp folder before the first run. The
 * assembly attribute disables parallel tests, because the console and the current directory are
 * shared.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DDMIAgent.Tests
{
    /// <summary>Runs 003's Main as the command line does, with its console output captured.</summary>
    internal static class ProgramRunner
    {
        static ProgramRunner()
        {
            // The agent writes DDMIAgent.log into the current directory.
            string folder = Path.Combine(Path.GetTempPath(), "DDMIAgent.Tests");
            Directory.CreateDirectory(folder);
            // Changing the current directory affects the whole test process; it is set here so the
            // log lands in the temp folder.
            Environment.CurrentDirectory = folder;
        }

        public static string Run(out string errors, params string[] args)
        {
            StringWriter output = new StringWriter(), error = new StringWriter();
            TextWriter console = Console.Out, consoleError = Console.Error;
            Console.SetOut(output);
            Console.SetError(error);
            try
            {
                // The entry point is found through the assembly that defines Logger, and Main's
                // return value is ignored.
                typeof(Welrotec.Compliance.Importer.DDMIAgent.Logger).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
                Console.SetError(consoleError);
                // errors is set in finally, but when Main throws, the wrapped exception propagates
                // and the output is never returned.
                errors = error.ToString();
            }
            return output.ToString();
        }
    }
}
