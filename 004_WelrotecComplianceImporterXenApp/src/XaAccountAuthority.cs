/*
 * Holds an account authority's primary and alias names and whether it is local.
 */
namespace Welrotec.Compliance.Importer.XenAppAgent
{
    public class XaAccountAuthority
    {
        public string PrimaryName { get; set; }
        public string AliasName { get; set; }
        public bool IsLocal { get; set; }
    }
}
