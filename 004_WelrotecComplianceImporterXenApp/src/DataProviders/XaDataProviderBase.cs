using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security;
using System.Xml.XPath;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;

using Welrotec.Compliance.Importer.XenAppAgent.Logic;
using Welrotec.Compliance.Importer.XenAppAgent.Properties;

namespace Welrotec.Compliance.Importer.XenAppAgent.DataProviders
{
    /// <summary>
    /// Implements IXaDataProvider, provides access to XenApp data
    /// </summary>
    public abstract class XaDataProviderBase : IXaDataProvider
    {
        /// <summary>
        /// The constant representing the built-in citrix account provider
        /// </summary>
        private const string c_BuiltInCitrixAccountAuthorityName = "*CITRIX_BUILTIN*";

        /// <summary>
        /// ad member cache list to store all the API calls to retrieve AD members
        /// </summary>
        private Dictionary<string, ADMemberCache> m_ADCacheList = new Dictionary<string, ADMemberCache>();

        /// <summary>
        /// The flag that has an indication if the local computer domain has been requested
        /// </summary>
        private bool m_LocalComputerDomainNameBeenSet = false;

        /// <summary>
        /// The name of the local computer domain
        /// </summary>
        private string m_LocalComputerDomainName;

        /// <summary>
        /// Gets the list of XenApp applications
        /// </summary>
        /// <returns>The list of XenApp applications</returns>
        protected abstract List<XaApplication> GetXaApplications();

        /// <summary>
        /// Gets the list of accounts assigned to given application
        /// </summary>
        /// <param name="p_AppBrowserName">XenApp application browser name to check</param>
        /// <returns>The list of XenApp accounts</returns>
        protected abstract List<XaAccount> GetXaApplicationAccounts(string p_AppBrowserName);

        /// <summary>
        /// Gets the list of servers assigned to given application
        /// </summary>
        /// <param name="p_AppBrowserName">XenApp application name to check</param>
        /// <returns>The list of XenApp servers</returns>
        protected abstract List<XaServer> GetXaApplicationServers(string p_AppBrowserName);

        /// <summary>
        /// Gets account authority based on its primary name
        /// </summary>
        /// <param name="p_PrimaryName">Account authority primary name to find</param>
        /// <returns>The account authority</returns>
        protected abstract XaAccountAuthority GetXaAccountAuthority(string p_PrimaryName);

        /// <summary>
        /// Gets local server info
        /// </summary>
        /// <returns>The local XenApp server</returns>
        protected abstract XaServer GetXaServerLocalServer();

        /// <summary>
        /// Gets the name of the xen desktop farm
        /// </summary>
        /// <returns>The name of the XenDesktop farm</returns>
        protected abstract string GetFarmName();

        /// <summary>
        /// Gets the local computer's domain name
        /// </summary>
        protected string LocalComputerDomainName
        {
            get
            {
                // The flag rather than a null check marks the lookup as done, so a null domain
                // name is cached too and not fetched again.
                if (!m_LocalComputerDomainNameBeenSet)
                {
                    try
                    {
                        m_LocalComputerDomainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                    }
                    catch
                    {
                        Logger.LogMessage(MessageType.Error, "Error encountered getting the local computer's domain name.");
                        // On failure the flag is left unset, so the next read tries the lookup
                        // again.
                        throw;
                    }

                    m_LocalComputerDomainNameBeenSet = true;
                }
                
                return m_LocalComputerDomainName;
            }
        }

        /// <summary>
        /// Gets the application list with users
        /// </summary>
        /// <returns>The list of XenApp applications</returns>
        public List<AclApplication> GetAclApplications()
        {
            var ret = new List<AclApplication>();

            // get farm name once and use it for all
            var farmName = GetFarmName();
            // Without a farm name no record can be filled, so an empty list is returned and no
            // applications are read.
            if (string.IsNullOrEmpty(farmName))
            {
                Logger.LogMessage(MessageType.Error, "Farm name is missing or cannot be retrieved");
                return ret;
            }

            var apps = GetXaApplications();
            foreach (var xaapp in apps)
            {
                try
                {
                    // A null Enabled value counts as disabled.
                    if (!xaapp.Enabled.GetValueOrDefault())
                    {
                        Logger.LogMessage(MessageType.Informational, "Skipping disabled application '{0}'", xaapp.BrowserName);
                        continue;
                    }

                    // initialize the application
                    var aclapp = new AclApplication
                    {
                        AppID = xaapp.BrowserName,
                        FarmName = farmName,
                        ApplicationName = xaapp.BrowserName
                    };

                    // get security account, XenApps calls this "Accounts"
                    Logger.LogMessage(MessageType.Informational, "Fetching users for application '{0}'", xaapp.BrowserName);
                    // Users are read before servers, so an application later skipped for having no
                    // servers has still cost the account lookups.
                    aclapp.Users = GetAclApplicationUsers(xaapp.BrowserName);

                    // The servers query is required only if the app is installed/streamed on to the server
                    if (xaapp.IsServerInstalled || xaapp.IsStreamedToServer)
                    {
                        Logger.LogMessage(MessageType.Informational, "Fetching servers for application '{0}'", xaapp.BrowserName);
                        aclapp.Servers = GetAclApplicationServers(xaapp.BrowserName);
                        // Only server-installed or streamed-to-server applications reach this
                        // check; others keep Servers unset and go on to file resolution.
                        if (!aclapp.Servers.Any())
                        {
                            // Skip the application when there's no containing server.
                            Logger.LogMessage(MessageType.Warning, "No servers found for the application '{0}'. Skipping application details and users.", xaapp.BrowserName);
                            // The whole application is dropped, including the users already
                            // gathered for it.
                            continue;
                        }
                    }

                    // add the information to the evidence file
                    Logger.LogMessage(MessageType.Informational, "Resolving application details '{0}'", xaapp.BrowserName);
                    // ResolveApplicationFileDetails reads aclapp.Servers, which this path sets
                    // only for server-installed or streamed-to-server applications.
                    ResolveApplicationFileDetails(xaapp, ref aclapp);

                    // Add to the evidence
                    ret.Add(aclapp);
                }
                catch (Exception e)
                {
                    // Log the error.
                    Logger.LogMessage(MessageType.Error, "An unhandled error occured while attempting to process the application '{0}'.", xaapp.BrowserName);
                    // The full exception text is logged before deciding whether to continue or
                    // rethrow.
                    Logger.LogMessage(MessageType.Error, e.ToString());

                    // Decide what to do with the error.
                    if (GlobalSettings.IgnoreErrors)
                    {
                        // Ignore errors is turned on. Simply continue on to next application item.
                        Logger.LogMessage(MessageType.Informational, "Ignore errors setting enabled. Skipping application instead of exiting.");
                        continue;
                    }
                    else
                    {
                        // With IgnoreErrors off, one failing application ends the whole run and no
                        // partial list is returned.
                        throw;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Gets the list of users from given application
        /// </summary>
        /// <param name="p_AppBrowserName">The XenApp application name to check</param>
        /// <returns>The application user list</returns>
        private List<AclUser> GetAclApplicationUsers(string p_AppBrowserName)
        {
            var ret = new List<AclUser>();
            // Accounts are taken as the XenApp SDK returns them; group members are not expanded in
            // this method.
            var accounts = GetXaApplicationAccounts(p_AppBrowserName);
            foreach (var xaaccount in accounts)
            {
                // skip invalid accounts
                if (string.IsNullOrEmpty(xaaccount.AccountDisplayName))
                {
                    continue;
                }

                // skip if the account is an Citrix Admin Account.
                // These Data is no use for the inventory
                if (string.Compare(xaaccount.AccountAuthorityPrimaryName, c_BuiltInCitrixAccountAuthorityName, true) == 0)
                {
                    Logger.LogMessage(MessageType.Informational, "Skipped the account '{0}' with account authority '{1}'", xaaccount.AccountDisplayName, xaaccount.AccountAuthorityPrimaryName);
                }
                else
                {
                    // The authority result is used without a null check, so an unknown authority
                    // name fails here and the application goes to the error handling in
                    // GetAclApplications.
                    XaAccountAuthority account_authority = this.GetXaAccountAuthority(xaaccount.AccountAuthorityPrimaryName);

                    // strip off some data from id
                    string[] split = xaaccount.AccountID.Split('/');

                    // represent in aggregator bean
                    var aclusr = new AclUser
                    {
                        UserName = xaaccount.AccountName,
                        DomainName = account_authority.AliasName,
                        DomainFlatName = account_authority.PrimaryName,
                        Sid = split[split.Length - 1]
                    };

                    // prevent duplicates
                    if (!ret.Contains(aclusr))
                    {
                        ret.Add(aclusr);
                    }
                }

            }

            return ret;
        }

        /// <summary>
        /// Gets the list of servers from given application
        /// </summary>
        /// <param name="p_AppBrowserName">The XenApp application name to check</param>
        /// <returns>The list of application servers</returns>
        private Dictionary<string, AclServer> GetAclApplicationServers(string p_AppBrowserName)
        {
            var ret = new Dictionary<string, AclServer>();
            var servers = GetXaApplicationServers(p_AppBrowserName);
            foreach (var srv in servers)
            {
                var serverinfo = new AclServer
                {
                    ServerName = srv.ServerName,
                    ServerDomainName = srv.GetDomainName()
                };

                //  Prevent duplicates, log the duplicate
                if (ret.ContainsKey(srv.Key))
                {
                    Logger.LogMessage(MessageType.Warning, "Skipping duplicate server '{0}' for application '{1}'", srv.Key, p_AppBrowserName);
                }
                else
                {
                    ret.Add(srv.Key, serverinfo);
                }
            }
            return ret;
        }

        /// <summary>
        /// Finds the file in for given application, and resolves file details
        /// </summary>
        /// <param name="p_XaApplication">The XenApp application to check</param>
        /// <param name="p_AclApplication">Aggregator application context instance</param>
        private void ResolveApplicationFileDetails(XaApplication p_XaApplication, ref AclApplication p_AclApplication)
        {
            // Streamed apps are preferred over local offline installations
            // If streaming... The app is on at LEAST ONE server
            if (p_XaApplication.IsServerInstalled && 
                !p_XaApplication.IsStreamed)
            {
                // Local
                p_AclApplication.IsStreamedProfile = false;
                ResolveLocalApplicationDetails(p_XaApplication, ref p_AclApplication);
            }
            else if (p_XaApplication.IsStreamed)
            {
                // Streaming
                try
                {
                    p_AclApplication.IsStreamedProfile = true;
                    // A profile that cannot be read makes ResolveStreamedApplicationDetails throw;
                    // it is caught here so the application is still reported without file details.
                    ResolveStreamedApplicationDetails(p_XaApplication, ref p_AclApplication);
                }
                catch
                {
                    Logger.LogMessage(MessageType.Error, "Skipping streaming profile. Ensure that the path is still valid ({0}).", p_XaApplication.ProfileLocation);
                }
            }
            else
            {
                Logger.LogMessage(MessageType.Warning, "Could not resolve application details for '{0}'.", p_XaApplication.BrowserName);
            }
        }

        /// <summary>
        /// Resolves installed/found application details (version, publisher, etc)
        /// </summary>
        /// <param name="p_XaApplication">XenApp application instance</param>
        /// <param name="p_AclApplication">Aggregator application context instance</param>
        private void ResolveLocalApplicationDetails(XaApplication p_XaApplication, ref AclApplication p_AclApplication)
        {
            if (string.IsNullOrEmpty(p_XaApplication.CommandLineExecutable))
            {
                Logger.LogMessage(MessageType.Warning, "CommandLineExecutable for application '{0}' is empty. Could not get file details.", p_XaApplication.BrowserName);
                // FoundEvidence and ApplicationFileName are left unchanged when there is no
                // executable.
                return;
            }

            var file = DataHelper.CleanXenAppFilePath(p_XaApplication.CommandLineExecutable, false);
            Logger.LogMessage(MessageType.Informational, "Attempting to resolve local file properties for: {0}", file);

            // Check to make sure the primary server is the local machine (This misnomer exists because of the model of GetXaApplicationServers which includes other nuances)
            // If local RETRIEVE LOCAL
            // If remote RETRIEVE REMOTE
            XaServer localhost = this.GetXaServerLocalServer();
            bool readFileInfoSuccessfully;

            // The name from the path is set first, so it remains if the file cannot be read; a
            // successful read replaces it with the name from the file.
            p_AclApplication.ApplicationFileName = Path.GetFileName(file);

            // Does aclapps contain Server?
            if (localhost != null && p_AclApplication.Servers.ContainsKey(localhost.Key))
            {
                RetrieveFileInfo(p_XaApplication, p_AclApplication, file, out readFileInfoSuccessfully);
            }
            else
            {
                RetrieveRemoteFileInfo(p_XaApplication, p_AclApplication, file, out readFileInfoSuccessfully);
            }

            if (!readFileInfoSuccessfully)
            {
                Logger.LogMessage(MessageType.Error, "Could not retrieve file information {0}.", p_AclApplication.ApplicationFileName);
            }

            // Doesn't indicate that found info... It indicates that processing was completed, regardless of exceptions
            p_AclApplication.FoundEvidence = readFileInfoSuccessfully;

        }

        /// <summary>
        /// Generates full file path to remote machine rooted with a UNC path and attempt to retreive the remote file attributes/information
        /// </summary>
        /// <param name="p_XaApplication">xenapp application instance</param>
        /// <param name="p_AclApplication">Aggregator application context instance</param>
        /// <param name="p_File">target app name without the path</param>
        /// <param name="p_ReadFileInfoSuccessfully">boolean success flag</param>
        /// <remarks>
        /// XenApp stores the file path as ex. C:\MyApp\MyApp.exe, to retrieve info from remote server path needs to be converted 
        /// to \\ServerName\Drive$\ folder\file.exe
        /// </remarks>
        private static void RetrieveRemoteFileInfo(XaApplication p_XaApplication, AclApplication p_AclApplication, string p_File, out bool p_ReadFileInfoSuccessfully)
        {
            p_ReadFileInfoSuccessfully = false;
            // serverNames and serverNameString are built but only the dictionary itself is
            // iterated below.
            string[] serverNames = p_AclApplication.Servers.Select(x => x.Value.ServerName).ToArray();
            var serverNameString = string.Join(", ", serverNames);

            Logger.LogMessage(MessageType.Informational, "The specified file is remotely located. Attemping to remotely retrieve file information.");

            foreach (var srv in p_AclApplication.Servers)
            {
                // With an empty domain, Join gives "server." and the trailing dot is removed
                // below; "srv01" and "corp.local" give "srv01.corp.local".
                var remoteServerDomainName = string.Join(".", srv.Value.ServerName, srv.Value.ServerDomainName);
                if (remoteServerDomainName.EndsWith("."))
                {
                    // If we don't append a server domain name we will have a "." on the end of the domain name
                    // The UNC path will fail as a result
                    remoteServerDomainName = remoteServerDomainName.Remove(remoteServerDomainName.Length - 1);
                }

                string file;

                // Make sure we are not constructing an incorrect UNC path
                if (p_File.StartsWith("\\\\"))
                {
                    file = p_File;
                }
                else
                {
                    // The drive colon becomes the admin share marker: "C:\App\a.exe" on
                    // "srv01.corp.local" becomes "\\srv01.corp.local\C$\App\a.exe".
                    file = string.Format("\\\\{0}\\{1}", remoteServerDomainName, p_File.Replace(":", "$"));
                }

                Logger.LogMessage(MessageType.Informational, "Attempting to retrieve file information {0}.", file);

                // Each attempt resets the flag to false first, so after the loop it shows whether
                // any server succeeded.
                RetrieveFileInfo(p_XaApplication, p_AclApplication, file, out p_ReadFileInfoSuccessfully);
                if (p_ReadFileInfoSuccessfully)
                {
                    // We successfully obtained file information, we can stop iterating on servers once this outcome is arrived at
                    break;
                }
            }
        }

        /// <summary>
        /// Resolves file information via the logic layer. Updates the relevant data on the aggregator bean
        /// </summary>
        /// <param name="p_XaApplication">xenapp application instance</param>
        /// <param name="p_AclApplication">Aggregator application context instance</param>
        /// <param name="file">path to file or UNC path to file</param>
        /// <param name="p_Success">boolean success return flag</param>
        private static void RetrieveFileInfo(XaApplication p_XaApplication, AclApplication p_AclApplication, string file, out bool p_Success)
        {
            // Set before the try so a thrown read still leaves a defined false result.
            p_Success = false;
            try
            {
                string name, version, publisher, description;
                if (DataHelper.GetFileInfo(file, out name, out version, out publisher, out description))
                {
                    Logger.LogMessage(MessageType.Informational, "Resolved file name, version, company, and desc: {0}; {1}; {2}; {3}", name, version, publisher, description);
                    // Fields are written only on a successful read, so a failure leaves earlier
                    // values on the record.
                    p_AclApplication.ApplicationFileName = name;
                    p_AclApplication.ApplicationVersion = version;
                    p_AclApplication.ApplicationPublisher = publisher;
                    p_AclApplication.ApplicationDescription = description;
                    p_Success = true;
                }
                else
                {
                    // The exception is caught just below, so a file that is not found goes through
                    // the same logging as a read error.
                    throw new Exception(string.Format("File '{0}' could not be read or found.", file));
                }
            }
            catch
            {
                Logger.LogMessage(MessageType.Error, "Problem reading CommandLineExecutable file for application '{0}'.", p_XaApplication.BrowserName);
            }
        }

        /// <summary>
        /// Resolves streamed/isolated application details (version, publisher, etc)
        /// </summary>
        /// <param name="p_XaApplication">The XenApp application to check</param>
        /// <param name="p_AclApplication">Aggregator application context instance</param>
        private void ResolveStreamedApplicationDetails(XaApplication p_XaApplication, ref AclApplication p_AclApplication)
        {
            // Return operation if access method is not appropriate for the context
            if (!p_XaApplication.IsStreamed)
            {
                // The caller already checks IsStreamed; this guard keeps the method safe if it is
                // called from elsewhere.
                return;
            }

            // Verbose auditing
            Logger.LogMessageOnVerbosity(VerbosityLevel.Verbose, MessageType.Informational, "Streaming profile location: {0}", p_XaApplication.ProfileLocation);

            // Relevant for UNC, HTTP, or file-based streaming profiles

            // Precheck for valid profile location value
            if (string.IsNullOrEmpty(p_XaApplication.ProfileLocation))
            {
                Logger.LogMessage(MessageType.Warning, "Profile location value is missing for application '{0}'. Skipping the app details.", p_XaApplication.BrowserName);
                return;
            }

            // Precheck for valid profile program name value
            if (string.IsNullOrEmpty(p_XaApplication.ProfileProgramName))
            {
                Logger.LogMessage(MessageType.Warning, "Profile program name value is missing for application '{0}'. Skipping the app details.", p_XaApplication.BrowserName);
                return;
            }

            // Precheck for valid or supported streaming profles
            if (!p_XaApplication.ProfileLocation.StartsWith(@"\") && !p_XaApplication.ProfileLocation.ToLower().StartsWith("http"))
            {
                Logger.LogMessage(MessageType.Warning, "Profile location '{0}' is not a valid UNC path or URL. Skipping the app details.", p_XaApplication.ProfileLocation);
                return;
            }

            // Resolve streaming profile file location and validate
            string profilePath = p_XaApplication.ProfileLocation;
            // HTTP locations are passed to XPathDocument unchanged; only share paths go through
            // CleanXenAppFilePath.
            if (profilePath.StartsWith(@"\"))
            {
                // This is a regular file in a UNC path
                profilePath = DataHelper.CleanXenAppFilePath(profilePath, true);
            }

            // try getting file from the given location
            XPathDocument doc;
            try
            {
                doc = new XPathDocument(profilePath);
            }
            catch (Exception e)
            {
                Logger.LogMessage(MessageType.Error, e.Message);
                Logger.LogMessage(MessageType.Error, "Failed to read the profile from {0}.", p_XaApplication.ProfileLocation);
                // Rethrown so that ResolveApplicationFileDetails logs the profile as skipped and
                // the record keeps no streamed details.
                throw;
            }

            // Resolve values from the profile by xpath query
            string fileName = null;
            string version = null; 
            try
            {
                XPathNavigator xpathNav = doc.CreateNavigator();

                // The application node name must exactly match its corresponding application's program name in XA
                // XPath decodes no entities, so the name is quoted as it is, in double quotes when
                // it holds an apostrophe.
                string quotedProgramName = p_XaApplication.ProfileProgramName.Contains("'") ? "\"" + p_XaApplication.ProfileProgramName + "\"" : "'" + p_XaApplication.ProfileProgramName + "'";

                string initialExe = DataHelper.GetXpathValueSingle(xpathNav, null, string.Format("/Package/Targets/Target/Apps/App[Name={0}]/InitialExe[1]", quotedProgramName));
                if (!string.IsNullOrEmpty(initialExe))
                {
                    fileName = Path.GetFileName(DataHelper.CleanXenAppFilePath(initialExe, false));
                }
                version = DataHelper.GetXpathValueSingle(xpathNav, null, string.Format("/Package/Targets/Target/Apps/App[Name={0}]/Version[1]", quotedProgramName));
            }
            catch
            {
                Logger.LogMessage(MessageType.Warning, "Error encountered while reading data from stream application profile '{0}'.", p_XaApplication.ProfileLocation);
            }


            Logger.LogMessage(MessageType.Informational, "Resolved file name, version: {0}; {1};", fileName, version);
            // These are written even when the XPath reads failed, so the record may get null file
            // name and version.
            p_AclApplication.ApplicationFileName = fileName;
            p_AclApplication.ApplicationVersion = version;

            // Process registry data from profile
            Logger.LogMessage(MessageType.Informational, "Retrieving registry installation information for streamed profile");
            try
            {
                // The same resolved path is read again for registry data; a failure here is logged
                // and leaves StreamedProfileMsiData unchanged.
                p_AclApplication.StreamedProfileMsiData = StreamingProfileReader.Process(profilePath);
                Logger.LogMessage(MessageType.Informational, "Found {0} application installation records in the registry", p_AclApplication.StreamedProfileMsiData.Count);
            }
            catch
            {
                Logger.LogMessage(MessageType.Error, "Error encountered while reading registry installation data from streamed application profile '{0}'.", p_XaApplication.ProfileLocation);
            }
       } 

        /// <summary>
        /// Gets the users from AD group
        /// </summary>
        /// <param name="p_GroupName">The group name</param>
        /// <param name="p_DomainName">The domain name, it can be local machine name</param>
        /// <param name="p_IsLocal">The flag that shows if the group is a local group</param>
        /// <param name="p_DiscardLocalUsers">The flag that shows if local users should be discarded</param>
        /// <returns>The ACL user list</returns>
        private Dictionary<string, AclUser> GetUsersFromGroup(string p_GroupName, string p_DomainName, bool p_IsLocal, bool p_DiscardLocalUsers)
        {
            Dictionary<string, AclUser> aclUsers;
            // Local groups are read from the machine named by p_DomainName; domain groups go
            // through the per-domain AD cache.
            if (p_IsLocal)
            {
                aclUsers = GetLocalUsersFromGroup(p_GroupName, p_DomainName);
            }
            else
            {
                aclUsers = new Dictionary<string, AclUser>();

                HashSet<string> memberSamAccountNameList = null;
                string fullDomainName = null;
                var adcache = GetADCacheByDomainName(p_DomainName);

                // An excluded domain returns an empty set, so its groups add no users.
                memberSamAccountNameList = adcache.GetUsersForGroupByGroupName(p_GroupName);
                // FullDomainName is empty for an excluded domain and for any domain whose lookup
                // was skipped.
                fullDomainName = adcache.FullDomainName;

                if (memberSamAccountNameList != null)
                {
                    foreach (var samAccountName in memberSamAccountNameList)
                    {
                        AclUser newaclUser = new AclUser();
                        newaclUser.UserName = samAccountName;
                        newaclUser.DomainName = fullDomainName;
                        newaclUser.DomainFlatName = p_DomainName;

                        // Keyed by AclUser.Key, the first user with a given key is kept.
                        if (!aclUsers.ContainsKey(newaclUser.Key))
                        {
                            aclUsers.Add(newaclUser.Key, newaclUser);
                        }
                    }
                }
            }
            return aclUsers;
        }

        /// <summary>
        /// Gets all local users inside given local group
        /// </summary>
        /// <param name="p_GroupName">The local group name to check</param>
        /// <param name="p_DomainName">The domain name to check</param>
        /// <returns>The list of local users as ACL users</returns>
        private Dictionary<string, AclUser> GetLocalUsersFromGroup(string p_GroupName, string p_DomainName)
        {
            Dictionary<string, AclUser> aclUsers = new Dictionary<string, AclUser>();

            Logger.LogMessage(MessageType.Informational, "Fetching users from inside local group '{0}' on machine '{1}'", p_GroupName, p_DomainName);

            // Enumerate local group membership 
            using DirectoryEntry entry = GetLocalGroupEntry(p_DomainName, p_GroupName);

            using PrincipalContext context = new PrincipalContext(ContextType.Machine, p_DomainName);
            using GroupPrincipal gp = GroupPrincipal.FindByIdentity(context, p_GroupName);
            if (gp != null)
            {
                // With recursion on, users in nested groups are returned as well as direct
                // members.
                using PrincipalSearchResult<Principal> members = gp.GetMembers(true);

                var enumerator = members.GetEnumerator();

                var ldapFqdnToFlatNameDictionary = new Dictionary<string, string>();

                var totalMemberCount = 0;
                var totalAdUserInSpecifiedLocalGroupCount = 0;
                var failedFetchAllMembersCount = 0;

                while (true)
                {
                    // Enumerate through the group principal which may throw an exception
                    try
                    {
                        // MoveNext is inside the try because reading the next member can itself
                        // throw; each failure counts toward the retry limit.
                        if (!enumerator.MoveNext())
                        {
                            break;
                        }

                        Principal p = enumerator.Current;

                        totalMemberCount++;

                        // Only interested in AD users and not local
                        // Local groups inside of local groups aren't yet supported
                        if (p.ContextType == ContextType.Domain)
                        {
                            if (p is UserPrincipal && !string.IsNullOrEmpty(p.DistinguishedName))
                            {
                                // Domain computers and other non-user principals are passed over
                                // above, so the cast always yields a user.
                                UserPrincipal userPrincipal = p as UserPrincipal;

                                totalAdUserInSpecifiedLocalGroupCount++;

                                // Verify the user account is also enabled 
                                if (userPrincipal.Enabled.HasValue && userPrincipal.Enabled.Value)
                                {
                                    AclUser newAclUser = GenerateAclUser(ldapFqdnToFlatNameDictionary, p);
                                    // Add throws on a repeated key; that is caught below and
                                    // counted as a failure rather than ending the loop.
                                    aclUsers.Add(newAclUser.Key, newAclUser);
                                }
                                else
                                {
                                    Logger.LogMessage(MessageType.Informational, "Skipping disabled user account {0}", p.SamAccountName);
                                }
                            }
                        }
                    }

                    // On certain systems this may fail due to group includes something the current user or the process doesn't have permissions
                    // to access.  In this case we will retry... If retry fails on 10 occasions (some members may succeed) we will give up and 
                    // return what we aggregated prior
                    catch
                    {
                        // Automatically exit if we can't retrieve all the members
                        failedFetchAllMembersCount++;

                        // The loop stops after the eleventh failure, counting every failure in the
                        // group rather than consecutive ones, and keeps what was gathered.
                        if (failedFetchAllMembersCount > 10)
                        {
                            Logger.LogMessage(MessageType.Warning, "Failed to retrieve all AD users in local group '{0}' on machine '{1}'. Found {2} AD users and skipped {3} local users.", p_GroupName, p_DomainName, totalAdUserInSpecifiedLocalGroupCount, totalMemberCount - totalAdUserInSpecifiedLocalGroupCount);
                            break;
                        }
                        // Continue calls MoveNext again; an enumerator that fails on the same
                        // member each time uses up the retries.
                        continue;
                    }
                }
            }
            else
            {
                Logger.LogMessage(MessageType.Warning, Resources.GroupNotFound, p_GroupName);
            }

            return aclUsers;
        }

        /// <summary>
        /// Generates a new acl user from PrincipalContext Principal
        /// </summary>
        /// <param name="ldapFqdnToFlatNameDictionary">Current Cache Dictionary found in parent method</param>
        /// <param name="p">PrincipalContext Principal to generate an AclUser object</param>
        /// <returns>New AclUser</returns>
        private static AclUser GenerateAclUser(Dictionary<string, string> ldapFqdnToFlatNameDictionary, Principal p)
        {
            // The part from the first "DC=" is the domain: "CN=Ann,OU=Staff,DC=corp,DC=local"
            // gives "DC=corp,DC=local".
            var fqdn = p.DistinguishedName
                .Substring(p.DistinguishedName
                .IndexOf("DC="));

            // Cache data to read performance
            if (!ldapFqdnToFlatNameDictionary.ContainsKey(fqdn))
            {
                ldapFqdnToFlatNameDictionary.Add(fqdn, GetFlatNameFromFQDN(fqdn));
            }

            // Create the user for reporting
            AclUser aclUser = new AclUser();
            // A user with no UPN or no "@" fails here; the caller counts that as a failed member.
            var splitUPN = p.UserPrincipalName.Split('@');
            aclUser.UserName = splitUPN[0];
            // The domain part of the UPN is used as given, which may differ from the directory
            // domain.
            aclUser.DomainName = splitUPN[1];
            aclUser.DomainFlatName = ldapFqdnToFlatNameDictionary[fqdn];
            return aclUser;
        }

        /// <summary>
        /// Gets the flat name from Active Directory
        /// </summary>
        /// <param name="p_FullyQualifiedLDAPDomainName">The domain part of a distinguished name (DC=...)</param>
        /// <returns>The domain flat name</returns>
        private static string GetFlatNameFromFQDN(string p_FullyQualifiedLDAPDomainName)
        {
            string ret = string.Empty;

            // The partitions container under the forest's configuration naming context, which
            // RootDSE names, holds the cross-references that carry NetBIOS names.
            using var rootDse = new DirectoryEntry("LDAP://RootDSE");
            var dnForFlatNameLookup = "LDAP://CN=Partitions," + rootDse.Properties["configurationNamingContext"].Value;
            using var configRootEntry = new DirectoryEntry(dnForFlatNameLookup);
            using var configSearcher = new DirectorySearcher(configRootEntry);
            // Only the cross-reference whose nCName is the domain in the argument matches.
            configSearcher.Filter = "(&(netbiosname=*)(nCName=" + p_FullyQualifiedLDAPDomainName + "))";
            configSearcher.PropertiesToLoad.Add("cn");
            using SearchResultCollection configSearchResult = configSearcher.FindAll();

            if (configSearchResult.Count > 0)
            {
                ResultPropertyValueCollection configSearchCollection = configSearchResult[0].Properties["CN"];
                ret = configSearchCollection[0].ToString();
            }

            // An empty string is returned when no partition matches.
            return ret;
        }

        /// <summary>
        /// Gets local group directory entry
        /// </summary>
        /// <param name="p_MachineName">The machine name</param>
        /// <param name="p_GroupName">The local group name</param>
        /// <returns>Instance of DirectoryEntry, represents the specified local user</returns>
        private DirectoryEntry GetLocalGroupEntry(string p_MachineName, string p_GroupName)
        {
            try
            {
                return new DirectoryEntry(string.Format("WinNT://{0}/{1},group", p_MachineName, p_GroupName));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gets AD member cache by domain name
        /// </summary>
        /// <param name="p_DomainName">The domain name to check</param>
        /// <returns>The found ADMemberCache instance</returns>
        private ADMemberCache GetADCacheByDomainName(string p_DomainName)
        {
            // One cache per domain name as given, so the same domain spelled in two cases gets two
            // caches.
            if (m_ADCacheList.ContainsKey(p_DomainName))
            {
                return m_ADCacheList[p_DomainName];
            }

            // A constructor that throws is not stored, so a failing domain is tried again on its
            // next use.
            ADMemberCache ret = new ADMemberCache(p_DomainName);
            m_ADCacheList.Add(p_DomainName, ret);
            return ret;
        }
    }
}
