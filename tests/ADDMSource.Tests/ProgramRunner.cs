/*
 * Invokes the program's entry point in-process, locating it through the assembly that defines
 * Settings, with Console.Out swapped for a StringWriter so tests can inspect what it printed. The
 * assembly attribute turns off parallel test runs, because console redirection and the log path
 * are process-wide.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ADDMSource.Tests
{
    /// <summary>Runs 001's Main as the command line does, with its console output captured.</summary>
    internal static class ProgramRunner
    {
        /// <summary>
        /// Runs once, before the first Run, so every run logs to the same temp file.
        /// </summary>
        static ProgramRunner()
        {
            Logger.LogFilePath = Path.Combine(Path.GetTempPath(), "ADDMSource.Tests.log");
        }

        /// <summary>The settings file that ships with 001.</summary>
        public static string ShippedSettingsFile
        {
            get { return Path.Combine(TestCommon.StubProcess.RepositoryRoot, "001_ADDMSource", "BrivirenADDMSettings.xml"); }
        }

        public static int Run(out string output, params string[] args)
        {
            StringWriter writer = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(writer);
            try
            {
                // Main's string[] is wrapped as its single argument, and the cast assumes Main
                // returns int. Exceptions thrown by Main arrive wrapped in
                // TargetInvocationException.
                return (int)typeof(Settings).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                // Restoring the console in finally keeps later tests' output visible even when
                // Main throws, and output is assigned on both paths.
                Console.SetOut(console);
                output = writer.ToString();
            }
        }
    }
}
