using ADDMSource.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ADDMSource
{
    class Settings
    {
        private const string DefaultSettingsFile = "BrivirenADDMSettings.xml";

        /// <summary>
        /// This is the entry point for creating a settings object by parsing command line options.
        /// Returns a settings option where everything has been read if status is returned as 0.
        /// </summary>
        /// <param name="args">Command line arguments.</param>
        /// <param name="status">Returned equal to 0 on success. Equal to -1 if the -h help option was specified.</param>
        /// <returns>null on failure, or a valid Settings object on success.</returns>
        public static Settings Create(string[] args, out int status)
        {
            Settings set = null;
            status = 1;

            string filename = DefaultSettingsFile;

            // This first pass looks only for -h and -x, so the right XML file is loaded before any
            // other option is read. -h stops at once with status -1 and no settings.
            for (int i = 0; i < args.Count(); i++)
            {
                var arg = args[i].ToLower();
                if (arg == "-h")
                {
                    DisplayHelp();
                    status = -1;
                    return null;
                }
                else if ((arg == "-x") && (i + 1 < args.Count()))
                {
                    // If -x is the last argument, it has no value and the default file name stays
                    // in use.
                    filename = args[++i];
                }
            }

            try
            {
                set = new Settings(filename);
            }
            catch
            {
                // Any errors have already been logged.
                return null;
            }

            // Command-line values are applied after the XML file, so they override it.
            ParseArguments(set, args);

            // This check runs after the overrides because -s can also set the protocol. The check
            // ignores case, so "HTTPS" passes.
            if ((set.server.protocol.ToLower() != "http") &&
                 (set.server.protocol.ToLower() != "https"))
            {
                Logger.LogMessage(MessageType.Error, Resources.LogMsgSettingsBadProtocol, set.server.protocol);
                return null;
            }
            
            // The address must be a bare host. -s removes the scheme and the outer slashes, but
            // "host/path" still contains '/' and is rejected here. Without a server section the
            // address stays null (prestaged) and there is nothing to check.
            if (set.server.address != null && set.server.address.Contains('/'))
            {
                Logger.LogMessage(MessageType.Error, Resources.LogMsgSettingsBadAddress, set.server.address);
                return null;
            }

            if (!set.server.httpsCheckServerCertificate)
            {
                Logger.LogMessage(MessageType.Informational, Resources.LogMsgDisableHTTPCetificateCheck);
            }

            Logger.LogMessage(MessageType.Informational, Resources.LogMsgADDMConnectionDetails, set.server.address, set.server.protocol, set.server.username);

            Logger.LogMessage(MessageType.Informational, Resources.LogMsgADDMStaging, set.staging.method);

            status = 0;
            return set;
        }

        /// <summary>
        /// Displays usage summary for the command line arguments.
        /// </summary>
        private static void DisplayHelp()
        {
            Console.Write(Resources.MsgHelp);
        }

        /// <summary>
        /// All the arguments specified on the command line are parsed.
        /// </summary>
        /// <param name="settings">An initialized settings object which has already parsed an XML file.</param>
        /// <param name="args">Command line arguments.</param>
        /// <returns>true if parsing occured or false if an error was encountered.</returns>
        private static bool ParseArguments(Settings settings, string[] args)
        {
            bool good = true;

            // Nothing in the loop sets good to false, so every argument is visited.
            for (int i = 0; good && (i < args.Count()); i++)
            {
                var arg = args[i].ToLower();
                if (arg == "-s" && i + 1 < args.Count())
                {
                    string addr = args[++i];
                    int index = addr.IndexOf("://");
                    if (index > 0)
                    {
                        settings.server.address = addr.Substring(index + 3).TrimEnd('/').TrimStart('/');
                        settings.server.protocol = addr.Substring(0, index);
                    }
                    else
                    {
                        settings.server.address = addr.TrimEnd('/').TrimStart('/');
                    }
                }
                else if (arg == "-u" && i + 1 < args.Count())
                {
                    settings.server.username = args[++i];
                }
                else if (arg == "-p" && i + 1 < args.Count())
                {
                    settings.server.password = args[++i];
                }
                else if (arg == "-c" && i + 1 < args.Count())
                {
                    settings.database.connectionString = args[++i];
                }
                else if (arg == "-m" && i + 1 < args.Count())
                {
                    settings.staging.setMethod(args[++i]);
                }
                else if (arg == "-f" && i + 1 < args.Count())
                {
                    settings.staging.path = args[++i];
                }
                else if (arg == "-k" && i + 1 < args.Count())
                {
                    bool importSoftwareKey;
                    // A value that is not "true" or "false" is skipped, and ImportSoftwareKey
                    // keeps its earlier value.
                    if (bool.TryParse(args[++i], out importSoftwareKey))
                    {
                        settings.ImportSoftwareKey = importSoftwareKey;
                    }
                }

            }

            return good;
        }

        /// <summary>
        /// Log the command line: Remove the password in plain text and in the connection string.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string commandLineString(string[] args)
        {
            StringBuilder cmd = new StringBuilder();
            for (int i = 0; i < args.Count(); i++)
            {
                var arg = args[i].ToLower();
                if (cmd.Length != 0)
                {
                    cmd.Append(" ");
                }

                if ((arg == "-p") && i + 1 < args.Count())
                {
                    cmd.Append(args[i] + " *******");
                    // This skips the value just masked, so it is not written out again.
                    i++;
                }
                else if ((arg == "-c") && i + 1 < args.Count())
                {
                    // The whole password value up to the next ';' is masked, whatever the case of
                    // the keyword or its short form Pwd. For example, "Server=a;Password = x;"
                    // becomes "Server=a;Password=*******;".
                    cmd.Append(args[i] + " \"" + Regex.Replace(args[i + 1], "(Password|Pwd)[ ]*=[ ]*([^;]*)", "$1=*******", RegexOptions.IgnoreCase) + "\"");
                    i++;
                }
                else
                {
                    // Empty values and values with spaces are quoted, so each one shows as a
                    // single argument.
                    cmd.Append((String.IsNullOrEmpty(args[i]) || args[i].Contains(" ")) ? "\"" + args[i] + "\"" : args[i]);
                }
            }

            return cmd.ToString();
        }

        /// <summary>
        /// This is the constructor for settings. A valid XML filename must be passed.
        /// </summary>
        /// <param name="filename">Filename containing settings information.</param>
        public Settings(string filename)
        {
            // A missing server, database or staging element gives null to that section's
            // constructor.
            try
            {
                XDocument xml = XDocument.Load(filename);

                server = new SettingsServer(getElement(xml.Root, "server"));
                database = new SettingsDatabase(getElement(xml.Root, "database"));
                staging = new SettingsStaging(getElement(xml.Root, "staging"));
                mappings = new List<SettingsMapping>();

                // Mapping elements are collected from anywhere in the document, in document order.
                var mappingElements = from p in xml.Descendants() where p.Name == "mapping" select p;
                foreach (var mappingElement in mappingElements)
                {
                    mappings.Add(new SettingsMapping(mappingElement));
                }

                // This runs before the database check, so if both sections are missing the method
                // ends up STAGE.
                if (server.address == null)
                {
                    // If whole server information is missing then PRESTAGED
                    staging.method = SettingsStaging.Methods.PRESTAGED;
                }

                if (database.connectionString == null)
                {
                    // No database specified, so STAGE only
                    staging.method = SettingsStaging.Methods.STAGE;
                }

                ImportSoftwareKey = false;

                Logger.LogMessage(MessageType.Informational, "Settings loaded from file \"" + filename + "\".");
            }
            catch (Exception e)
            {
                Logger.LogMessage(MessageType.Error, "*** ERROR: Failed to load settings file \"{0}\": {1}", filename, e.Message);
                // The exception is rethrown after logging, so Create returns null without logging
                // a second time.
                throw e;
            }
        }

        public SettingsServer server { get; set; }
        public SettingsDatabase database { get; set; }
        public SettingsStaging staging { get; set; }
        public bool ImportSoftwareKey { get; set; }
        public List<SettingsMapping> mappings { get; set; }

        public static XElement getElement(XElement doc, string element)
        {
            try
            {
                // This returns the first match in document order at any depth. First throws when
                // nothing matches, and that is turned into null.
                return doc.Descendants().Where(x => x.Name == element).First();
            }
            catch
            {
                return null;
            }
        }

        public static string getStringAttribute(XElement e, string name, string def)
        {
            try
            {
                // A missing attribute, or a null element, returns the default value.
                return e.Attribute(name).Value;
            }
            catch
            {
                return def;
            }
        }

        public static int getIntAttribute(XElement e, string name, int def)
        {
            try
            {
                // A missing attribute or a value that is not an integer both give the default.
                return int.Parse(e.Attribute(name).Value);
            }
            catch
            {
                return def;
            }
        }

        public static bool getBoolAttribute(XElement e, string name, bool def)
        {
            try
            {
                // Only "true" or "false", in any case, parse; anything else gives the default.
                return bool.Parse(e.Attribute(name).Value);
            }
            catch
            {
                return def;
            }
        }

    }
}
