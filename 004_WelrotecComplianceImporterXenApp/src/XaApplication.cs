using System.Linq;
using Citrix.Broker.Admin.SDK;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    #region Public Classes

    /// <summary>
    /// This class holds all information Citrix has about an application
    /// </summary>
    public class XaApplication
    {
        #region Public Properties

        public string ApplicationName { get; set; }
        public string BrowserName { get; set; }
        public bool? Enabled { get; set; }
        public bool IsServerInstalled { get; set; }

        /// <summary>
        /// XenApp 7.x introduced the concept of streamed applications and streamed application profiles.
        /// A streamed application is an application (versus a profile) which resides on a file server location that citrix 
        /// streams to a client machine on demand (much like app-v).  A streamed application profile is an application profile (application
        /// package) which has been assigned by an admin to be managed by Citrix. 
        /// 
        /// In both cases, We use the MSI data gathered from citrix to find the local MSI/ARP entry and try to locate the corresponding MSI 
        /// on the file system.
        /// 
        /// For streamed applications, we can read the MSI from the file system in place.  For streamed application profiles
        /// however, we perform the scan on the client machine as it is not staged anywhere (just like app-v).
        /// </summary>
        public bool IsStreamed 
        { 
            get 
            { 
                // True when either streaming flag is set; it has no setter of its own, so set
                // IsStreamedToServer or IsStreamedToClient instead.
                return this.IsStreamedToServer || this.IsStreamedToClient; 
            } 
        }

        /// <summary>
        /// This property will only be populated if the application is a streamed application and include a user profile setting for 
        /// the application. If this property is populated, it may also be populated with IsStreamedProfile if the user profile
        /// is an application profile (app-v).
        /// </summary>
        public bool IsStreamedToServer { get; set; }

        /// <summary>
        /// This property will only be populated if the application is a streamed application profile (app-v) (versus
        /// just a streamed application - AppDeliveryMethod.Stream).  In this case, we do not scan the file system, only 
        /// the applicable client machine (i.e. the session profile).  Unlike app-v however, were not using the BRIVIREN agent, 
        /// we are scanning remotely from Beacon, so there's no concept of the MSISource to reference which disk and
        /// package folders app-v uses. Instead, we register a client side streamed app profile scan per client profile
        /// which contains the data we need to correlate back to the XA application. Instead of filtering for the installer on
        /// the client, we read the MSI package in question directly on the client add it via the payload metadata mechanism
        /// and filter directly. 
        /// </summary>
        public bool IsStreamedToClient { get; set; }
        
        /// <summary>
        /// This is directly from the XenApp catalog UI and indicates the executable that constitutes the application as far as
        /// XenApp is concerned. This value can then be used to correlated back to the Windows ARP record (so that we can then resolve
        /// the processing folder and read the MSI directly).
        /// </summary>
        public string CommandLineExecutable { get; set; }

        /// <summary>
        /// For XenApp applications that have been streamed to the server, we use this property
        /// to find the MSISource record mapped to the concrete terminal server. This 
        /// allows us to filter based on exactly which version (VHD and associated, approved packages) have been assigned
        /// to the terminal server.
        /// </summary>
        public string ProfileLocation { get; set; }
        public string ProfileProgramName { get; set; }
        #endregion Public Properties

        #region Public Methods

        #endregion Public Methods
    }
    #endregion Public Classes
}
