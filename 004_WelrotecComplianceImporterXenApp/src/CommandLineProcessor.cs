/*
 * Parses the importer's command-line switches in one pass. Switches are matched without regard to
 * case, and most of them take the next argument as their value. That value fills either this
 * object's read-only properties or the shared GlobalSettings and Logger state. Call Initialize
 * before reading the properties or DisplayUsageMessage; DisplayUsage prints the usage text from
 * resources. Sensitive values are masked in the caller's argument array itself before that array
 * is logged.
 */
using System;
using Welrotec.Compliance.Importer.XenAppAgent.DataProviders;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    #region Public Classes
    /// <summary>
    /// This class handles the command-line argument parsing.
    /// </summary>
    public class CommandLineProcessor
    {
        #region Private Member Variables

        private string m_DatabaseConnectionString = string.Empty;
        /// <summary>
        /// Starts true so a fresh object reports that usage should be shown until Initialize runs;
        /// Initialize resets it to false before parsing.
        /// </summary>
        private bool m_DisplayUsageMessage = true;
        /// <summary>
        /// Kept at 600 when -t is absent; the unit is decided by whoever reads DatabaseTimeOut.
        /// </summary>
        private int m_DatabaseTimeOut = 600;

        const string c_OptionHelp = "-h";
        const string c_OptionTimeOut = "-t";
        const string c_OptionDatabaseConnectionString = "-d";
        const string c_OptionOutputFile = "-o";
        const string c_VerbosityLevel = "-v";

        const string c_IgnoreADErrors = "-i";
        const string c_XenAppServers = "-s";
        const string c_OverrideFarmName = "-f";

        //Beacon options
        const string c_SnapinDllPath = "-p";
        const string c_BeaconUrl = "-url";
        const string c_BeaconUserName = "-user";
        const string c_BeaconPassword = "-pass";
        const string c_RemoteRegistryCheck = "-r";

        #endregion Private Member Variables

        #region Public Properties

        public bool DisplayUsageMessage { get { return m_DisplayUsageMessage; } }
        public string DatabaseConnectionString { get { return m_DatabaseConnectionString; } }
        public int DatabaseTimeOut { get { return m_DatabaseTimeOut; } }
        public string OutputFile { get; private set; }
        public string BeaconUrl { get; private set; }
        public string BeaconUserName { get; private set; }
        public string BeaconPassword { get; private set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Initialize the data
        /// </summary>
        /// <param name="p_Arguments"></param>
        public void Initialize(string[] p_Arguments)
        {
            m_DisplayUsageMessage = false;

            // With no arguments only the usage flag is set, and nothing is parsed or logged.
            if (p_Arguments.Length == 0)
            {
                m_DisplayUsageMessage = true;
            }
            else
            { 
                // Process the command-line
                for (int i = 0; i < p_Arguments.Length; ++i)
                {
                    string currentOperand = p_Arguments[i];
                    // Lowercasing makes "-URL" match "-url". Operands that match no case,
                    // including stray values, fall through the switch and are skipped.
                    switch (currentOperand.ToLower())
                    {
                        case c_OptionHelp:
                            m_DisplayUsageMessage = true;
                            break;

                        case c_OptionOutputFile:
                            // The pre-increment reads the next argument as the value and moves the
                            // loop past it. A switch given as the last argument has no value to
                            // read, and the indexing throws IndexOutOfRangeException.
                            OutputFile = p_Arguments[++i];
                            break;

                        case c_OptionDatabaseConnectionString:
                            m_DatabaseConnectionString = p_Arguments[++i];

                            // Mask the connection string, which can carry a password, when writing the command-line to the output
                            p_Arguments[i] = "*************";
                            break;

                        case c_OptionTimeOut:
                            string databaseTimeOut = p_Arguments[++i];
                            // For a non-integer value such as "-t abc", TryParse sets
                            // m_DatabaseTimeOut to 0 and the usage flag is raised. Parsing still
                            // continues with the remaining switches.
                            if (int.TryParse(databaseTimeOut, out m_DatabaseTimeOut) == false)
                            {
                                m_DisplayUsageMessage = true;
                            }
                            else
                            {
                                //Do nothing
                            }

                            break;

                        case c_VerbosityLevel:
                            int verbosityLevel = 0;
                            // A non-numeric level leaves Logger.VerbosityLevel unchanged, and the
                            // message logged next reports whichever level is in effect.
                            if (int.TryParse(p_Arguments[++i], out verbosityLevel))
                            {
                                Logger.VerbosityLevel = verbosityLevel;
                            }
                            Logger.LogMessage(MessageType.Informational, string.Format(Properties.Resources.VerbosityLevel, Logger.VerbosityLevel));
                            break;

                        case c_IgnoreADErrors:
                            // Only the value "true", in any case, turns the flag on; any other
                            // value leaves GlobalSettings.IgnoreErrors as it was, yet the message
                            // is logged either way.
                            if (p_Arguments[++i].ToLower() == "true")
                            {
                                GlobalSettings.IgnoreErrors = true;
                            }
                            Logger.LogMessage(MessageType.Informational, Properties.Resources.IgnoreErrors);
                            break;

                        case c_XenAppServers:
                            string xenAppServerList = p_Arguments[++i].ToLower();
                            // For example, "SrvA, SrvB," becomes ["srva", "srvb", ""]: spaces are
                            // removed and names lowercased, and a trailing comma leaves an empty
                            // entry in the array.
                            GlobalSettings.XenAppServers = xenAppServerList.Replace(" ", "").Split(",".ToCharArray()); // Remove any spaces and split on comma
                            break;

                        case c_OverrideFarmName:
                            // AclApplication.FarmName returns this override, when set, in place of
                            // the farm name stored on each application.
                            GlobalSettings.OverrideFarmName = p_Arguments[++i];
                            break;

                        // Beacon Options
                        case c_SnapinDllPath:
                            GlobalSettings.SnapinDllPath = p_Arguments[++i];
                            break;

                        case c_BeaconUrl:
                            BeaconUrl = p_Arguments[++i];
                            break;

                        case c_BeaconUserName:
                            BeaconUserName = p_Arguments[++i];
                            break;

                        case c_BeaconPassword:
                            BeaconPassword = p_Arguments[++i];

                            // Mask the password when writing the command-line to the output
                            p_Arguments[i] = "*************";
                            break;

                        case c_RemoteRegistryCheck:
                            // As with -i, only "true" sets RemoteRegistryCheck, and the message is
                            // logged whatever the value.
                            if (p_Arguments[++i].ToLower() == "true")
                            {
                                GlobalSettings.RemoteRegistryCheck = true;
                            }
                            Logger.LogMessage(MessageType.Informational, Properties.Resources.EnableRemoteRegistryCheck);
                            break;



                    }
                }

                // Log all the input parameters as they can contain useful information
                // for debugging the importer or the XenApp environment...
                Logger.LogMessage(MessageType.Informational, "Command line arguments:");
                // Logged after parsing so that the password and connection string have already been masked.
                foreach(var s in p_Arguments)
                {
                    // Operands that matched no switch are logged as well, which makes a mistyped
                    // switch visible here.
                    Logger.LogMessage(MessageType.Informational, "\t{0}", s);
                }
            }

        }

        /// <summary>
        /// Display usage information
        /// </summary>
        public void DisplayUsage()
        {
            // Console.Write adds no newline, so the output ends wherever the resource text ends.
            Console.Write(Properties.Resources.UsageMessage);
        }

        #endregion Public Methods
    }
    #endregion Public Classes
}
