/*
 * A settable pair of registry key and value names, plus a flag.
 */
namespace Welrotec.Compliance.Importer.XenAppAgent.DataStructure
{
    internal class RegistryValue
    {
        public string KeyName { get; set; }

        public string ValueName { get; set; }

        public bool GetPathRoot { get; set; }
    }
}
