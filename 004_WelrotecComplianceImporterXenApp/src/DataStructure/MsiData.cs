/*
 * Holds one uninstall entry's display name, version and publisher, fixed at construction; ToString
 * puts each on its own line for log output.
 */
namespace Welrotec.Compliance.Importer.XenAppAgent.DataStructure
{
    public class MsiData
    {
        public string DisplayName { get; private set; }
        public string Version { get; private set; }
        public string Publisher { get; private set; }

        public MsiData(string p_DisplayName, string p_Version, string p_Publisher)
        {
            DisplayName = p_DisplayName;
            Version = p_Version;
            Publisher = p_Publisher;
        }

        public override string ToString()
        {
            // Null fields print as empty text.
            return string.Format("DisplayName: {0} \nVersion: {1} \nPublisher: {2}", DisplayName, Version, Publisher);
        }
    }
}
