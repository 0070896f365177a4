/*
 * Holds one XenApp account: its names, its authority's primary and alias names, whether it is a
 * group or local, and an ID. Key gives a lowercase identity for spotting duplicates.
 */
namespace Welrotec.Compliance.Importer.XenAppAgent
{
    public class XaAccount
    {
        public string AccountDisplayName { get; set; }
        public string AccountName { get; set; }
        public bool IsGroup { get; set; }
        public bool IsLocal { get; set; }
        public string AccountAuthorityPrimaryName { get; set; }
        public string AccountAuthorityAliasName { get; set; }
        public string AccountID { get; set; }

        /// <summary>
        /// Unique key for the account, use this key to check for duplicates...
        /// </summary>
        public string Key
        {
            get
            {
                // Example: authority "CORP" and name "User1" give "corp-user1". A null part
                // formats as nothing, so a missing authority gives "-user1".
                string domainName = string.IsNullOrEmpty(AccountAuthorityPrimaryName) ? null : AccountAuthorityPrimaryName.ToLower();
                string accountName = string.IsNullOrEmpty(AccountName) ? null : AccountName.ToLower();

                return string.Format("{0}-{1}", domainName, accountName);
            }
        }
    }
}
