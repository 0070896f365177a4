/*
 * Loads run settings from an XML file and applies command-line options on top of them. Create
 * makes two passes over the arguments: the first handles only help and the choice of settings
 * file, and after the constructor has read server, database, staging and mapping elements,
 * ParseArguments overwrites those values from the remaining options. The constructor also picks a
 * staging method from what the file leaves out. After that, Create checks the protocol and address
 * and logs the result. Static helpers read XML elements and attributes and fall back to a default
 * value when they are absent. CommandLineString rebuilds the arguments for display with passwords
 * masked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Welrotec.Importer.Staging.HPuCMDB.Properties;

namespace Welrotec.Importer.Staging.HPuCMDB
{
    public class Settings
    {
        /// <summary>
        /// Used when no -x option names another file.
        /// </summary>
        private const string c_DefaultSettingsFile = "FNMPuCMDBSettings.xml";
        /// <summary>
        /// GenerateSQLSchema writes this value into the staging configuration table as
        /// SchemaVersion.
        /// </summary>
        private const string c_StagingDatabaseSchemaVersion = "1.3";

        public SettingsServer Server { get; set; }
        public SettingsDatabase Database { get; set; }
        public SettingsStaging Staging { get; set; }
        /// <summary>
        /// Output target for the generated SQL, set only by the -g option.
        /// </summary>
        public string GenerateSQLOutput { get; set; }
        public List<SettingsMapping> Mappings { get; set; }

        /// <summary>
        /// Any failure while loading or reading the file is logged and rethrown, so callers never
        /// get a half-built instance.
        /// </summary>
        public Settings(String p_FileName)
        {
            try
            {
                var doc = XDocument.Load(p_FileName);

                // Each section is the first element of that name at any depth, or null if there is
                // none.
                this.Server = new SettingsServer(GetElement(doc.Root, "server"));
                this.Database = new SettingsDatabase(GetElement(doc.Root, "database"));
                this.Staging = new SettingsStaging(GetElement(doc.Root, "staging"));

                this.Mappings = new List<SettingsMapping>();
                // Collects every element named "mapping" at any depth, in document order, whatever
                // its parent.
                IEnumerable<XElement> mappings = from mapping in doc.Descendants() where mapping.Name == "mapping" select mapping;
                foreach (var mapping in mappings)
                {
                    this.Mappings.Add(new SettingsMapping(mapping));
                }

                // If no server address, assume this is a pre-staged import
                if (String.IsNullOrEmpty(this.Server.Address))
                {
                    // With no server address the import is treated as already staged.
                    this.Staging.Method = SettingsStaging.Methods.PRESTAGED;
                }

                // If no DB connection string, only stage the data
                if (this.Database.ConnectionString == null)
                {
                    // Checked after the address test, so when both are missing STAGE wins over
                    // PRESTAGED; either can still be replaced later by -m or -g.
                    this.Staging.Method = SettingsStaging.Methods.STAGE;
                }

                Logger.LogMessage(MessageType.Informational, "Settings loaded from file \"" + p_FileName + "\".");
            }
            catch (Exception e)
            {
                Logger.LogMessage(MessageType.Error, "*** ERROR: Failed to load settings file \"{0}\": {1}", p_FileName, e.Message);
                // Create catches this and returns null with status 1.
                throw e;
            }
        }

        public static string StagingDatabaseSchemaVersion
        {
            get { return c_StagingDatabaseSchemaVersion; }
        }

        /// <summary>
        /// p_Status is 0 on success, -1 after printing help and 1 on any failure, and null is
        /// returned whenever the status is not 0.
        /// </summary>
        public static Settings Create(string[] p_Args, out int p_Status)
        {
            Settings settings = null;
            p_Status = 1; // Generic error

            // The settings file is the only thing that the initial parse need to concern itself with
            string settingsfile = c_DefaultSettingsFile;
            // Only -h and -x are acted on here; -h returns at once, even when other options come
            // before it.
            for (int index = 0; index < p_Args.Count(); index++)
            {
                switch (p_Args[index].ToLower())
                {
                    case "-h":
                        DisplayHelp();
                        p_Status = -1;
                        return null;

                    case "-x":
                        // A trailing -x with no value is ignored and the default file is kept.
                        if (index + 1 < p_Args.Count()) { settingsfile = p_Args[++index]; }
                        break;

                    default:
                        break;
                }
            }

            try
            {
                settings = new Settings(settingsfile);
            }
            catch
            {
                // The constructor has already logged the failure, so this only returns, leaving
                // the status at 1.
                return null;
            }

            // Apply all direct parameter settings
            try
            {
                // Runs after the file is loaded, so command-line values override those from the
                // file.
                ParseArguments(settings, p_Args);
            }
            catch (Exception e)
            {
                Logger.LogMessage(MessageType.Error, "*** ERROR: Failed to apply the command-line options: {0}", e.Message);
                return null;
            }

            // Check all settings are relevant / valid
            if (settings.Server.Protocol.ToLower() != "http" && settings.Server.Protocol.ToLower() != "https")
            {
                // Protocol is compared case-insensitively, so "HTTPS" passes.
                Logger.LogMessage(MessageType.Error, Resources.LogMsgSettingsBadProtocol, settings.Server.Protocol);
                return null;
            }
            if (settings.Server.Address != null && settings.Server.Address.Contains('/'))
            {
                // The address must be a bare host name, and the -s option strips leading and
                // trailing slashes first, so "host01/" passes while "host01/path" is rejected.
                Logger.LogMessage(MessageType.Error, Resources.LogMsgSettingsBadAddress, settings.Server.Address);
                return null;
            }
            if (!settings.Server.HttpsCheckServerCertificate)
            {
                Logger.LogMessage(MessageType.Informational, Resources.LogMsgDisableHTTPCetificateCheck);
            }

            // Output all the settings we're about to work with
            Logger.LogMessage(MessageType.Informational, Resources.LogMsguCMDBConnectionDetails, settings.Server.Address, settings.Server.Port, settings.Server.Protocol, settings.Server.Username);
            Logger.LogMessage(MessageType.Informational, Resources.LogMsguCMDBStaging, settings.Staging.Method);

            // Reached only after both checks pass.
            p_Status = 0;
            return settings;
        }

        private static void DisplayHelp()
        {
            Console.Write(Resources.MsgHelp);
        }

        /// <summary>
        /// Each option that takes a value consumes the next argument through ++index, and an option
        /// left last with no value is skipped. Unknown arguments, including -x and its file name,
        /// fall through to the default case. OK is never set false, so the result is always true.
        /// </summary>
        private static bool ParseArguments(Settings p_Settings, string[] p_Args)
        {
            bool OK = true;
            for (int index = 0; OK && index < p_Args.Count(); index++)
            {
                switch (p_Args[index].ToLower())
                {
                    case "-s":
                        if (index + 1 < p_Args.Count())
                        {
                            string serverparam = p_Args[++index];
                            // separator > 0 rejects a leading "://", so the protocol is only replaced
                            // when some text comes before it.
                            int separator = serverparam.IndexOf("://");
                            if (separator > 0)
                            {
                                p_Settings.Server.Protocol = serverparam.Substring(0, separator);
                                serverparam = serverparam.Substring(separator + 3).TrimEnd('/').TrimStart('/');
                            }
                            else
                            {
                                serverparam = serverparam.TrimEnd('/').TrimStart('/');
                            }
                            separator = serverparam.IndexOf(":");
                            if (separator > 0)
                            {
                                // A port that is not numeric makes Int32.Parse throw, which Create
                                // reports as a failed option.
                                p_Settings.Server.Port = Int32.Parse(serverparam.Substring(separator + 1));
                                serverparam = serverparam.Substring(0, separator);
                            }
                            p_Settings.Server.Address = serverparam;
                        }
                        break;

                    case "-u":
                        if (index + 1 < p_Args.Count()) { p_Settings.Server.Username = p_Args[++index]; }
                        break;

                    case "-p":
                        if (index + 1 < p_Args.Count()) { p_Settings.Server.Password = p_Args[++index]; }
                        break;

                    case "-c":
                        // Setting the connection string here does not change a method the
                        // constructor has already set to STAGE; only -m or -g change the method.
                        if (index + 1 < p_Args.Count()) { p_Settings.Database.ConnectionString = p_Args[++index]; }
                        break;

                    case "-m":
                        if (index + 1 < p_Args.Count())
                        {
                            // The value is upper-cased to match the enum names. An unknown name
                            // throws ArgumentException, which Create catches and reports.
                            p_Settings.Staging.Method = (SettingsStaging.Methods)Enum.Parse(typeof(SettingsStaging.Methods), p_Args[++index].ToUpper());
                        }
                        break;

                    case "-f":
                        if (index + 1 < p_Args.Count()) { p_Settings.Staging.Path = p_Args[++index]; }
                        break;

                    case "-g":
                        if (index + 1 < p_Args.Count())
                        {
                            p_Settings.GenerateSQLOutput = p_Args[++index];
                            // Forces SQL generation; a later -m in the argument list still
                            // overrides it because options are applied in order.
                            p_Settings.Staging.Method = SettingsStaging.Methods.SQLGENERATE;
                        }
                        break;

                    default:
                        break;
                }
            }

            return OK;
        }

        /// <summary>
        /// Rebuilds the arguments as one space-separated string for display, masking the values of
        /// -p and of passwords inside -c.
        /// </summary>
        public static string CommandLineString(string[] p_Args)
        {
            var sbcommand = new StringBuilder();

            for (int index = 0; index < p_Args.Count(); index++)
            {
                if (sbcommand.Length > 0) { sbcommand.Append(" "); }

                string arg = p_Args[index].ToLower();
                if (arg == "-p" && index + 1 < p_Args.Count())
                {
                    // The password itself is never copied; the option and a fixed mask take its
                    // place, and its value is skipped.
                    sbcommand.Append(p_Args[index] + " *******");
                    index++;
                }
                else if (arg == "-c" && index + 1 < p_Args.Count())
                {
                    // Obfuscate Database connection
                    sbcommand.Append(p_Args[index] + " \"" + Regex.Replace(p_Args[index + 1], "(Password|Pwd)[ ]*=[ ]*([^;]*)", @"$1=*******", RegexOptions.IgnoreCase) + "\"");
                    // Skips the connection string just written; a value such as "Server=db;Pwd =
                    // abc" is shown as "Server=db;Pwd=*******", always in quotes.
                    index++;
                }
                else
                {
                    // Empty arguments and arguments containing spaces are quoted so that each one
                    // stays visible as a single token.
                    sbcommand.Append(String.IsNullOrEmpty(p_Args[index]) || p_Args[index].Contains(" ") ? "\"" + p_Args[index] + "\"" : p_Args[index]);
                }
            }

            return sbcommand.ToString();
        }

        /// <summary>
        /// Searches all descendants, not only direct children; First throws when nothing matches,
        /// and that is caught to return null.
        /// </summary>
        public static XElement GetElement(XElement p_Doc, String p_ElementName)
        {
            try
            {
                return (
                    from el in p_Doc.Descendants()
                    where el.Name == p_ElementName
                    select el).First();
            }
            catch
            {
                return null;
            }
        }

        public static String GetStringAttribute(XElement p_Element, String p_AttributeName, String p_DefaultValue)
        {
            try
            {
                // A missing attribute makes .Value throw, which falls through to the default; an
                // attribute that is present but empty returns "" and not the default.
                return p_Element.Attribute(p_AttributeName).Value;
            }
            catch
            { }

            return p_DefaultValue;
        }

        public static Int32 GetIntAttribute(XElement p_Element, String p_AttributeName, Int32 p_DefaultValue)
        {
            try
            {
                // Missing or non-numeric values, including ones out of Int32 range, give the
                // default.
                return Int32.Parse(p_Element.Attribute(p_AttributeName).Value);
            }
            catch
            { }

            return p_DefaultValue;
        }

        public static Boolean GetBoolAttribute(XElement p_Element, String p_AttributeName, Boolean p_DefaultValue)
        {
            try
            {
                // Boolean.Parse accepts only "true" or "false" in any case, so "1" or "yes" gives
                // the default.
                return Boolean.Parse(p_Element.Attribute(p_AttributeName).Value);
            }
            catch
            { }

            return p_DefaultValue;
        }
    }
}
