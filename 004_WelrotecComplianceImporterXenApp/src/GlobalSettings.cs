using System;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    /// <summary>
    /// Settings taken from the command line and shared by the whole run.
    /// </summary>
    public static class GlobalSettings
    {
        public static bool IgnoreErrors { get; set; }
        public static string OverrideFarmName { get; set; }
        public static bool RemoteRegistryCheck { get; set; }
        public static string SnapinDllPath { get; set; }
        public static Version SnapinDllVersion { get; set; }
        public static string[] XenAppServers { get; set; }
    }
}
