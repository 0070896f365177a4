/*
 * Builds the application catalog XML. A XenApp data provider gathers the ACL applications and the
 * count is logged. Only a non-empty set is turned into an XmlDocument by DataHelper.
 */
using System;
using System.Linq;
using Welrotec.Compliance.Importer.XenAppAgent.DataProviders;
using Welrotec.Compliance.Importer.XenAppAgent.DataStructure;
using System.Collections.Concurrent;
using Citrix.Broker.Admin.SDK;
using System.Xml;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    #region Public Classes
    /// <summary>
    /// Application Catalog Collection (ACL) importer classes
    /// </summary>
    public static class AclImporter
    {
        #region Public Methods
        public static XmlDocument GenerateXenAppXml()
        {
            IXaDataProvider dataProvider = new XenAppDataProvider();
            Logger.LogMessage(MessageType.Informational, "Fetching applications");
            var mappings = dataProvider.GetAclApplications();

            Logger.LogMessage(MessageType.Informational, "Found {0} applications", mappings.Count);

            Logger.LogMessage(MessageType.Informational, "Finished fetching applications");

            // Stays null when no applications are found, so callers get null rather than an empty
            // document and must check for it before using the result.
            XmlDocument aclXml = null;
            if (mappings.Count > 0)
            {
                aclXml = DataHelper.BuildAclMappingsXmlDocument(mappings);
            }

            return aclXml;
        }
        #endregion Public Methods
    }
    #endregion Public Classes
}
