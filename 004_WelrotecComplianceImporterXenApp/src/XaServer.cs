using Citrix.Broker.Admin.SDK;
namespace Welrotec.Compliance.Importer.XenAppAgent
{
    public class XaServer
    {
        #region Public Properties
        public string ServerName { get; set; }
        public string ServerFqdn { get; set; }

        /// <summary>
        /// Unique key for the account, use this key to check for duplicates...
        /// </summary>
        public string Key
        {
            get
            {
                // The domain is derived from the FQDN, so two servers with the same short name in
                // different domains keep distinct keys.
                string domainName = GetDomainName();
                domainName = string.IsNullOrEmpty(domainName) ? null : domainName.ToLower();
                string serverName = string.IsNullOrEmpty(ServerName) ? null : ServerName.ToLower();

                return string.Format("{0}-{1}", domainName, serverName);
            }
        }

        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Remove the server name from the front of the server FQDN and return the remaining value 
        /// </summary>
        /// <returns>Domain name</returns>
        public string GetDomainName()
        {
            string domainName = null;
            // With no dot in the FQDN, or no FQDN at all, the domain is null and the key falls
            // back to "-name".
            if (!string.IsNullOrEmpty(ServerFqdn) && ServerFqdn.Contains("."))
            {
                // Drops the host part plus the first dot, e.g. "srv1.corp.local" gives
                // "corp.local".
                domainName = ServerFqdn.Substring(ServerFqdn.IndexOf('.') + 1);
            }

            return domainName;
        } 
        #endregion
    }
}
