using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    #region Public Classes
    /// <summary>
    /// This class holds the Application and all associated permissions and users/groups
    /// </summary>
    public class AclApplication
    {
        #region Private Member Variables
        private Dictionary<string, AclServer> m_Servers;
        private List<AclUser> m_Users;
        private string m_FarmName;
        #endregion Private Member Variables

        #region Public Properties
        public string AppID { get; set; }
        public string FarmName
        {
            // A non-null GlobalSettings.OverrideFarmName always wins, so the value set here only
            // shows when no override is given.
            get { return GlobalSettings.OverrideFarmName ?? m_FarmName; }
            set { m_FarmName = value; }
        }
        public string ApplicationName { get; set; }
        public string ApplicationFileName { get; set; }
        public string ApplicationVersion { get; set; }
        public string ApplicationPublisher { get; set; }
        public string ApplicationDescription { get; set; }
        public string FilterType { get; set; }
        public bool FoundEvidence { get; set; }

        /// <summary>
        /// Indicates whether or not the application is associated with a streamed app profile.
        /// </summary>
        public bool IsStreamedProfile { get; set; }

        /// <summary>
        /// This collection is used to map the data from each server
        /// in a farm that is associated with an application.
        /// Although previous version of XenApp could only have one server associated with an
        /// application, XenApp 7.x can have many.
        /// </summary>
        public Dictionary<string, AclServer> Servers
        {
            get
            {
                // Created lazily so callers can add servers without a null check; assigning null
                // through the setter just makes the next get create a new empty dictionary.
                if(m_Servers == null)
                {
                    m_Servers = new Dictionary<string, AclServer>();
                }

                return m_Servers;
            }
            set { m_Servers = value; }
        }
        public List<AclUser> Users
        {
            get
            {
                // Same lazy rule as Servers: reading Users never returns null, even after the
                // setter is given null.
                if(m_Users == null)
                {
                    m_Users = new List<AclUser>();
                }

                return m_Users;
            }
            set { m_Users = value; }
        }

        /// <summary>
        /// This is the same executable displayed in the XenApp UI. In versions of XenApp prior to 7.x
        /// this was used by the BRIVIREN to syncronously map back to the particular UNC path (UNC Name)
        /// and HostItem of the application. Now that we scan applications as streamedprofiles for App-V and
        /// streamed applications (so that we don't need to fan out to all the servers they're installed on 
        /// to find application evidence), this exe is now used to match up streamed application profiles
        /// with the executable registered in the Citrix Applications UI so that we can get better application match results.
        /// </summary>
        public string CommandLineExecutable { get; set; }

        /// <summary>
        /// Collection of MsiData for received streamed application profile data along with associated filtering policy for payload scanning.
        /// We pass this information with each publish/unpublish so that when the registers the SAP scan it can update the filtering policy
        /// for that scan and update the filter policy filed in the ACL table for each ACL Application with an IsStreamedProfile = true.
        /// </summary>
        public List<Welrotec.Compliance.Importer.XenAppAgent.DataStructure.MsiData> StreamedProfileMsiData { get; set; }
        #endregion Public Properties

        #region Public Methods
        #endregion Public Methods
    }

    /// <summary>
    /// This class holds all of the server information applications are installed on
    /// </summary>
    public class AclServer
    {
        #region Public Properties
        public string ServerName { get; set; }
        public string ServerDomainName { get; set; }       
        public Guid? DesktopGroupUuid { get; set; }

        /// <summary>
        /// Unique key for the server, use this key to check for duplicates...
        /// </summary>
        public string Key 
        { 
            get 
            { 
                // Empty parts become null, which string.Format writes as nothing, so a server with
                // no domain keys as "-name" and one with neither part as "-".
                string domainName = string.IsNullOrEmpty(ServerDomainName) ? null : ServerDomainName.ToLower();
                string serverName = string.IsNullOrEmpty(ServerName) ? null : ServerName.ToLower();

                // Lower-cased so that "CORP\\Srv1" and "corp\\SRV1" produce the same key, e.g.
                // "corp.local-srv1".
                return string.Format("{0}-{1}", domainName, serverName); 
            } 
        }
        #endregion Public Properties

        #region Public Methods
        #endregion Public Methods
    }

    /// <summary>
    /// This class holds all of the user permissions assigned to an application
    /// </summary>
    public class AclUser
    {
        #region Public Properties
        public string UserName { get; set; }
        public string DomainName { get; set; }
        public string DomainFlatName { get; set; }
        public string Sid { get; set; }
        public Guid? DesktopGroupID { get; set; }
        public Guid? ApplicationGroupID { get; set; }

        /// <summary>
        /// Unique key for the account, use this key to check for duplicates...
        /// </summary>
        public string Key
        {
            get
            {
                // The key uses the flat domain name, not DomainName, so two users only collide
                // when flat domain and user name match ignoring case.
                string domainFlatName = string.IsNullOrEmpty(DomainFlatName) ? null : DomainFlatName.ToLower();
                string userName = string.IsNullOrEmpty(UserName) ? null : UserName.ToLower();

                return string.Format("{0}-{1}", domainFlatName, userName);
            }
        }
        #endregion Public Properties

        #region Public Methods
        public AclUser()
        {
        }

        /// <summary>
        /// Copies every field, so one user can be attached to another application without sharing
        /// the same instance.
        /// </summary>
        public AclUser(AclUser user)
        {
            this.ApplicationGroupID = user.ApplicationGroupID;
            this.DesktopGroupID = user.DesktopGroupID;
            this.DomainFlatName = user.DomainFlatName;
            this.DomainName = user.DomainName;
            this.Sid = user.Sid;
            this.UserName = user.UserName;
        }
        #endregion Public Methods
    }
    #endregion Public Classes
}
