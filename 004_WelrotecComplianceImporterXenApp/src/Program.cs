/*
 * Console entry point that parses the arguments and builds the ACL XML of the XenApp data through
 * AclImporter. It then saves the XML to a file, posts it to a URL, or both. The exit code is 0
 * after usage output, an empty result or success, and 1 after any exception, which is logged in
 * full.
 */
using System;
using System.Net;
using System.Xml;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    /// <summary>
    /// Values start at 1, so Warning is 2 and Error is 3.
    /// </summary>
    public enum MessageType
    {
        Informational = 1,
        Warning,
        Error
    }

    public static class Program
    {
        /// <summary>
        /// Parses the command line, then writes the ACL XML of the XenApp sites to the output file
        /// (-o) and/or posts it to the Beacon (-url).
        /// </summary>
        public static int Main(string[] p_Arguments)
        {
            CommandLineProcessor processor = new CommandLineProcessor();
            processor.Initialize(p_Arguments);
            // A usage request returns before any Citrix query runs.
            if (processor.DisplayUsageMessage)
            {
                processor.DisplayUsage();
                return 0;
            }

            try
            {
                XmlDocument aclXml = AclImporter.GenerateXenAppXml();
                // A null document means no applications were found. The warning names the override
                // farm name, or else the comma-joined server list, and the run still counts as
                // successful.
                if (aclXml == null)
                {
                    Logger.LogMessage(MessageType.Warning, Properties.Resources.FarmNoApps, GlobalSettings.OverrideFarmName ?? string.Join(",", GlobalSettings.XenAppServers));
                    return 0;
                }

                // The file and URL outputs are independent. If neither is set, the XML is built
                // and then discarded.
                if (!string.IsNullOrEmpty(processor.OutputFile))
                {
                    aclXml.Save(processor.OutputFile);
                    Logger.LogMessage(MessageType.Informational, "Saved the XenApp data to '{0}'", processor.OutputFile);
                }

                if (!string.IsNullOrEmpty(processor.BeaconUrl))
                {
                    IWelrotecWebClient client = new WelrotecWebClient(new WebClient());
                    // A user name leads to an explicit NetworkCredential, whose password may be
                    // null. Otherwise the process's default credentials are sent.
                    if (!string.IsNullOrEmpty(processor.BeaconUserName))
                        client.Credentials = new NetworkCredential(processor.BeaconUserName, processor.BeaconPassword);
                    else
                        client.UseDefaultCredentials = true;
                    client.UploadString(new Uri(processor.BeaconUrl), "POST", aclXml.OuterXml);
                    Logger.LogMessage(MessageType.Informational, "Posted the XenApp data to '{0}'", processor.BeaconUrl);
                }
                return 0;
            }
            catch (Exception ex)
            {
                // This catch also covers save and upload failures. A file saved before a failed
                // upload stays on disk.
                Logger.LogMessage(MessageType.Error, ex.ToString());
                return 1;
            }
        }
    }
}
