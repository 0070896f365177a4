using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    /// <summary>
    /// This class manages and caches lists of users by AD groups
    ///     Since the AD calls take significant time, this helps to avoid repeated AD calls for the same data
    /// </summary>
    public class ADMemberCache
    {
        /// <summary>
        /// Excluded domain name for retrieving members. The member retrieval will be skipped
        /// if the domain name is in the this list.
        /// </summary>
        private static List<string> c_ExcludedDomains = new List<string>(
            new string[]
            {
                "nt authority"
            }
        );

        /// <summary>
        ///  The flat domain name
        /// </summary>
        private string m_DomainName = string.Empty;

        /// <summary>
        ///  Cache of the full domain name
        /// </summary>
        private string m_FullDomainName = string.Empty;

        /// <summary>
        ///  Cache of the account status by SAM account name
        /// </summary>
        private Dictionary<string, bool> m_SamAccountADStatusCache = new Dictionary<string, bool>();

        /// <summary>
        /// Cache of groups in other groups
        /// </summary>
        private Dictionary<string, List<string>> m_RelatedGroupHashByName = new Dictionary<string, List<string>>();

        /// <summary>
        /// Cache of user in groups
        /// </summary>
        private Dictionary<string, List<string>> m_GroupMembersHashByName = new Dictionary<string, List<string>>();

        /// <summary>
        /// Constructor for the Ad Member Cache
        /// </summary>
        /// <param name="p_DomainName">Name of the domain to be read</param>
        public ADMemberCache(string p_DomainName)
        {
            // The flat name is kept even for an excluded domain, so DomainName is always set while
            // FullDomainName stays empty.
            m_DomainName = p_DomainName;
            if (!IsDomainAllowed(p_DomainName))
            {
                // Skip the retrieval from AD.
                Logger.LogMessage(MessageType.Informational, "Skipping domain '{0}'.", p_DomainName);
                // Returning here skips the domain lookup, so an excluded or empty domain never
                // contacts a domain controller and FullDomainName remains an empty string.
                return;
            }

            // GetDomainFullName rethrows on failure, so an unreachable domain makes this
            // constructor throw and no cache is created for it.
            m_FullDomainName = GetDomainFullName(p_DomainName);
        }

        /// <summary>
        /// flat domain name
        /// </summary>
        public string DomainName
        {
            get { return m_DomainName; }
        }

        /// <summary>
        /// fully qualified domain name
        /// </summary>
        public string FullDomainName
        {
            get { return m_FullDomainName; }
        }

        /// <summary>
        ///  Check if the domain allows retrieving AD group members.
        /// </summary>
        /// <param name="p_Domain">Domain name to check</param>
        /// <returns>True if the domain allows retrieving AD group members, otherwise false</returns>
        public static bool IsDomainAllowed(string p_Domain)
        {
            var isDomainAllowed = false;
            // The exclusion list holds lower-case names, so the check lowers the input first; "NT
            // AUTHORITY" and "nt authority" are both excluded. Null or empty is never allowed.
            if (!string.IsNullOrEmpty(p_Domain) && 
                !c_ExcludedDomains.Contains(p_Domain.ToLower()))
            {
                isDomainAllowed = true;
            }
            return isDomainAllowed;
        }

        /// <summary>
        /// Gets all the members from a group given its name
        /// Note that some groups may not actually return any users in the groups due
        /// to privilages (or other issues that cannot be identified)
        /// </summary>
        /// <param name="p_GroupName">the name of the AD group to get members</param>
        /// <remarks>This method will recursively call itself to get all the users</remarks>
        /// <returns>the list of users as a string collection</returns>
        public HashSet<string> GetUsersForGroupByGroupName(string p_GroupName)
        {
            // A fresh visited set per top-level call means cycles are cut within one expansion,
            // while the member dictionaries still persist across calls.
            return GetUsersForGroupByGroupName(p_GroupName, new HashSet<string>());
        }

        /// <summary>
        /// This method recursively call itself to get all the users.
        /// Calling this method to get the AD Members
        /// </summary>
        /// <param name="p_GroupName">the name of the AD group to get members</param>
        /// <param name="p_AlreadySearched">the groups that already searched</param>
        /// <returns>the list of users as a string collection</returns>
        private HashSet<string> GetUsersForGroupByGroupName(string p_GroupName, HashSet<string> p_AlreadySearched)
        {
            Logger.LogMessage(MessageType.Informational, string.Format("Searching {0}", p_GroupName));

            var allusers = new HashSet<string>();

            // An excluded domain yields an empty set without touching AD, matching the constructor
            // that skipped the full-name lookup.
            if (!IsDomainAllowed(m_DomainName))
            {
                return allusers;
            }

            // if group already searched skip it.
            if (p_AlreadySearched.Contains(p_GroupName))
            {
                return allusers;
            }
            // Marking the group before recursing stops nested groups that contain each other from
            // looping forever; a group reached by two paths is counted once.
            p_AlreadySearched.Add(p_GroupName);

            //get all users
            Logger.LogMessage(MessageType.Informational, "Getting all users in group " + p_GroupName);
            // This fills both dictionaries for the group and every nested group, so the lookups
            // below read only cached data.
            CalculateAndCacheUsersInGroup(p_GroupName);

            // The related-groups entry is written only when the group was found, so a missing or
            // failed group contributes no users.
            if (m_RelatedGroupHashByName.ContainsKey(p_GroupName))
            {
                foreach (var groupname in m_RelatedGroupHashByName[p_GroupName])
                {
                    // Add in child users to the list
                    allusers.UnionWith(GetUsersForGroupByGroupName(groupname, p_AlreadySearched));
                }

                // Add in parents users to the list
                if (m_GroupMembersHashByName.ContainsKey(p_GroupName))
                {
                    // Direct users are added only inside this branch; a group found with no nested
                    // groups still has an empty related list here, so its users are kept.
                    allusers.UnionWith(m_GroupMembersHashByName[p_GroupName]);
                }
            }

            return allusers;
        }

        /// <summary>
        /// Gets user account names in a specified group and caches them together with the groups it contains
        /// </summary>
        /// <param name="p_GroupName">Name of the group to find</param>
        private void CalculateAndCacheUsersInGroup(string p_GroupName)
        {
            // A group already cached is never fetched again, which also makes the recursive call
            // below stop on groups seen before.
            if (!m_GroupMembersHashByName.ContainsKey(p_GroupName))
            {
                Logger.LogMessage(MessageType.Informational, "Fetching group '{0}' and its users in AD for domain '{1}'.", p_GroupName, m_DomainName);

                string dn = null;
                List<string> adAccounts = new List<string>();
                List<string> relatedGroups = new List<string>();

                try
                {
                    using (PrincipalContext context = new PrincipalContext(ContextType.Domain, m_DomainName))
                    {
                        GroupPrincipal groupPrincipal = GroupPrincipal.FindByIdentity(context, IdentityType.SamAccountName, p_GroupName);
                        if (groupPrincipal != null)
                        {
                            Logger.LogMessage(MessageType.Informational, "  Found group '{0}' in AD for domain '{1}'.", p_GroupName, m_DomainName);

                            dn = groupPrincipal.DistinguishedName;

                            foreach (Principal member in groupPrincipal.GetMembers(false))
                            {
                                if (member is UserPrincipal)
                                {
                                    // Verify the user account is also enabled
                                    UserPrincipal userPrincipal = member as UserPrincipal;
                                    // Members from GetMembers may not carry the Enabled state, so
                                    // each user is looked up again by SAM account name before the
                                    // check.
                                    UserPrincipal resolvedUser = UserPrincipal.FindByIdentity(context, userPrincipal.SamAccountName);
                                    // A user the lookup cannot find, e.g. from another domain, or
                                    // whose nullable Enabled is unknown counts as disabled and the
                                    // account is left out.
                                    if (resolvedUser != null && resolvedUser.Enabled.HasValue && resolvedUser.Enabled.Value)
                                    {
                                        adAccounts.Add(member.SamAccountName);
                                    }
                                    else
                                    {
                                        Logger.LogMessage(MessageType.Informational, "Skipping disabled user account {0}", member.SamAccountName);
                                    }
                                }
                                else if (member is GroupPrincipal)
                                {
                                    // Nested groups are kept by SAM account name, which the
                                    // recursive lookup then searches.
                                    relatedGroups.Add(member.SamAccountName);
                                }
                            }

                            if (!m_GroupMembersHashByName.ContainsKey(p_GroupName))
                            {
                                // Both dictionaries are filled only after the whole member list is
                                // read, so an exception part-way leaves the group uncached and it
                                // is fetched again next time.
                                m_GroupMembersHashByName.Add(p_GroupName, adAccounts);
                            }
                            if (!m_RelatedGroupHashByName.ContainsKey(p_GroupName))
                            {
                                m_RelatedGroupHashByName.Add(p_GroupName, relatedGroups);
                                // The related list is stored before the recursion, so a nested
                                // group that contains this group finds its entry and does not
                                // fetch again.
                                foreach (var groupname in relatedGroups)
                                {
                                    // Add in child users to the list
                                    CalculateAndCacheUsersInGroup(groupname);
                                }
                            }
                        }
                        else
                        {
                            Logger.LogMessage(MessageType.Warning, "  Failed to find group '{0}' in AD for domain '{1}'.", p_GroupName, m_DomainName);
                        }
                    }


                    var userAccountsFoundCount = adAccounts == null ? 0 : adAccounts.Count;
                    // p_GroupName is checked first, so dn is used only when the group name is
                    // null.
                    var groupNameMaybe = p_GroupName ?? dn;
                    Logger.LogMessage(MessageType.Informational, "  Found {0} users in AD for group '{1}'.", userAccountsFoundCount, groupNameMaybe);
                }
                catch
                {
                    // Any failure, including a missing domain or lost connection, is swallowed and
                    // the group is treated as having no members.
                    Logger.LogMessageOnVerbosity(VerbosityLevel.Verbose, MessageType.Warning, "Failed to retrieve members for group '{0}' in domain '{1}'", p_GroupName, m_DomainName);
                    // Group not found in AD or no connectivity to domain.
                    // Resume with the execution.                    
                }
            }
        }

        /// <summary>
        /// Gets domain full name
        /// </summary>
        /// <param name="p_DomainName">Domain Name</param>
        /// <returns>Domain full name as ex. XYZ.xyz.xyz</returns>
        private string GetDomainFullName(string p_DomainName)
        {
            try
            {
                DirectoryContext objContext = new DirectoryContext(DirectoryContextType.Domain, p_DomainName);
                Domain objDomain = Domain.GetDomain(objContext);

                return objDomain.Name;
            }
            catch
            {
                Logger.LogMessage(MessageType.Informational, "Error getting domain full name for '{0}'.", p_DomainName);
                // The error is logged and then passed on unchanged to the caller.
                throw;
            }
        }
    }
}
