// Test helper shared by the test projects: starts a stand-in from stubs/ as a child process
// on 127.0.0.1 and hands back the port it printed ("Listening on 127.0.0.1:<port>").
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace TestCommon
{
    /// <summary>
    /// Owns one child process. Port is set only after the child prints its listening line, and
    /// Dispose kills the child and waits for it.
    /// </summary>
    public sealed class StubProcess : IDisposable
    {
        private readonly Process m_process;

        public int Port { get; private set; }

        /// <summary>Starts stubs/&lt;name&gt;/bin/**/&lt;name&gt;.dll with dotnet and the given arguments.</summary>
        public StubProcess(string name, params string[] args)
        {
            string dll = Directory.GetFiles(Path.Combine(RepositoryRoot, "stubs", name, "bin"), name + ".dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
            var info = new ProcessStartInfo("dotnet")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                Arguments = "\"" + dll + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")),
            };
            m_process = Process.Start(info);
            string line;
            // Blocks reading line by line until the listening line appears. If the child closes
            // its output first, Port stays 0 and the check below throws.
            while ((line = m_process.StandardOutput.ReadLine()) != null)
            {
                Match match = Regex.Match(line, @"Listening on 127\.0\.0\.1:(\d+)");
                if (match.Success)
                {
                    Port = int.Parse(match.Groups[1].Value);
                    break;
                }
            }
            if (Port == 0)
                throw new InvalidOperationException("stand-in " + name + " did not start");
            StreamReader output = m_process.StandardOutput; // drained on (Mono refuses async reads after sync ones)
            // Keeps reading the rest of the child's output so it never stalls on a full pipe;
            // IsBackground stops this thread from keeping the test process alive.
            new System.Threading.Thread(() => output.ReadToEnd()) { IsBackground = true }.Start();
        }

        public static string RepositoryRoot
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                // Walks up from the test binaries until a folder holds the solution file. At the
                // filesystem root GetDirectoryName returns null, and Path.Combine then throws.
                while (!File.Exists(Path.Combine(dir, "InventorySuite.sln")))
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                return dir;
            }
        }

        public void Dispose()
        {
            try
            {
                // HasExited and Kill throw InvalidOperationException when there is no live process
                // to act on; that case is swallowed. WaitForExit allows up to five seconds.
                if (!m_process.HasExited)
                    m_process.Kill();
                m_process.WaitForExit(5000);
            }
            catch (InvalidOperationException)
            {
            }
            m_process.Dispose();
        }
    }
}
