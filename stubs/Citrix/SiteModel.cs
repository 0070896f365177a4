// Stand-in for the broker controllers the Citrix snap-in talks to: the sites they hold, read from
// a JSON site file (BROKER_SITE_FILE, else BrokerSite.json beside this assembly), one entry per
// controller address. It is read once per file and kept in memory, so a power action stays in
// force for the rest of the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Citrix.Broker.Admin.SDK
{
    public class BrokerSiteData
    {
        public string AdminAddress { get; set; }
        public Site Site { get; set; }
        public List<Machine> Machines { get; set; } = new List<Machine>();
        public List<User> Users { get; set; } = new List<User>();
        public List<AccessPolicyRule> AccessPolicyRules { get; set; } = new List<AccessPolicyRule>();
        public List<DesktopGroup> DesktopGroups { get; set; } = new List<DesktopGroup>();
        public List<ApplicationGroup> ApplicationGroups { get; set; } = new List<ApplicationGroup>();
        public List<Application> Applications { get; set; } = new List<Application>();
    }

    public static class SiteModel
    {
        public const string FileVariable = "BROKER_SITE_FILE";

        private static readonly object s_Lock = new object();
        private static string s_Path;
        private static List<BrokerSiteData> s_Sites;

        public static BrokerSiteData Get(string adminAddress)
        {
            string path = Environment.GetEnvironmentVariable(FileVariable)
                ?? Path.Combine(Path.GetDirectoryName(typeof(SiteModel).Assembly.Location), "BrokerSite.json");
            lock (s_Lock)
            {
                if (path != s_Path)
                {
                    var options = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };
                    s_Sites = JsonSerializer.Deserialize<List<BrokerSiteData>>(File.ReadAllText(path), options);
                    s_Path = path;
                }
                BrokerSiteData site = s_Sites.FirstOrDefault(s => string.Equals(s.AdminAddress, adminAddress ?? "localhost", StringComparison.OrdinalIgnoreCase));
                if (site == null)
                    throw new InvalidOperationException("No broker controller answers at '" + adminAddress + "'.");
                return site;
            }
        }
    }
}
