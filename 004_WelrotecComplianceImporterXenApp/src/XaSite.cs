/*
 * Holds a site's name and admin address together with its desktop groups and ACL applications.
 */
using System.Collections.Generic;
using Citrix.Broker.Admin.SDK;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    public class XaSite
    {
        #region Public Methods

        public XaSite()
        {
            // Both lists start empty so callers can add to them at once without null checks.
            DesktopGroups = new List<XaDesktopGroup>();
            AclApplications = new List<AclApplication>();
        }
        #endregion Public Methods

        #region Public Properties

        public string Name { get; set; }
        public string AdminAddress { get; set; }
        public List<XaDesktopGroup> DesktopGroups { get; set; }
        public List<AclApplication> AclApplications { get; set; }

        #endregion Public Properties
    }
}
