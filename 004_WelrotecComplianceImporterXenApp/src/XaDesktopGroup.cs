/*
 * Collects the desktops of one desktop group with its numeric and GUID identifiers and an active
 * machine ID. The group's name is taken from its first desktop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Citrix.Broker.Admin.SDK;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    public class XaDesktopGroup
    {
        #region Public Methods

        public XaDesktopGroup()
        {
            // Starting with an empty list lets DesktopGroupName call Any without a null check, as
            // long as nothing assigns null through the setter.
            Desktops = new List<Desktop>();
        }
        #endregion Public Methods

        #region Public Properties

        // This represents the old DesktopUid (less unique)
        public int DesktopGroupUid { get; set; }

        // This represents the new DesktopGuid which is unique
        public Guid? DesktopGroupUuid { get; set; }

        public string DesktopGroupName
        {
            get
            {
                // An empty list gives an empty string; otherwise the first desktop's name stands
                // for the whole group.
                if (Desktops.Any())
                {
                    return Desktops[0].DesktopGroupName;
                }
                else return string.Empty;
            }
        }

        public int ActiveMachineUid { get; set; }
        public List<Desktop> Desktops { get; set; }

        #endregion Public Properties
    }
}
