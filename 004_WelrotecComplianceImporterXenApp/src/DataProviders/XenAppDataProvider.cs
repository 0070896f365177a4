/*
 * Collects published applications from one or more Citrix broker sites, attaches the users and
 * desktop groups that can reach them, and fills in version, publisher and description by reading
 * each application's executable from a live machine. GetAclApplications runs the steps in order.
 * It records the loaded broker snapin version, resolves a site for each configured admin address,
 * groups each site's desktops by desktop group and powers on a machine per group. It then builds
 * the applications and finally reads their file details. The stored snapin version decides whether
 * application-group handling runs through methods bound by reflection, and
 * GlobalSettings.RemoteRegistryCheck decides whether path variables come from the remote registry
 * or the local environment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Threading;
using Citrix.Broker.Admin.SDK;
using System.Data;
using System.IO;
using System.Reflection;
using Welrotec.Compliance.Importer.XenAppAgent.DataStructure;
using Welrotec.Compliance.Importer.XenAppAgent.Logic;
using Microsoft.Win32;
namespace Welrotec.Compliance.Importer.XenAppAgent.DataProviders
{
    /// <summary>
    /// Retrieve data from Citrix XenApp 7
    /// </summary>
    public class XenAppDataProvider : IXaDataProvider
    {
        /// <summary>
        /// Binds, once when the type loads, the helper types looked up by full name in this
        /// assembly; the MethodInfo fields below are invoked with a null target, so the methods
        /// they name must be static.
        /// </summary>
        static Assembly currAssembly = Assembly.GetExecutingAssembly();
        static Type reflectionFunctionsType = currAssembly.GetType("Welrotec.Compliance.Importer.XenAppAgent.DataProviders.CitrixReflectionFunctions");
        static Type citrixCommandsType = currAssembly.GetType("Welrotec.Compliance.Importer.XenAppAgent.DataProviders.CitrixCommands");

        /// <summary>
        /// Each method is found by name alone, so the argument arrays built at the Invoke calls
        /// below must match the target's parameter list with no compile-time check.
        /// </summary>
        public static MethodInfo staticMethodInfoGetXenAppApplicationGroups = citrixCommandsType.GetMethod("GetXenAppApplicationGroups");
        public static MethodInfo staticMethodInfoAddServersForAppGroups = reflectionFunctionsType.GetMethod("AddServersForAppGroups");
        public static MethodInfo staticMethodInfoGetUsersFromReflection = reflectionFunctionsType.GetMethod("GetUsersFromReflection");
        public static MethodInfo staticMethodInfoGetApplicationGroupUsersFromReflection = reflectionFunctionsType.GetMethod("GetApplicationGroupUsers");

        public List<AclApplication> GetAclApplications()
        {

            // Finds the loaded broker snapin assembly by name; its version is kept globally so
            // later calls can choose between the 7.9-and-later reflection path and the
            // per-application desktop group properties.
            var assembly = AppDomain.CurrentDomain.GetAssemblies().Where(ver => ver.GetName().Name == "BrokerSnapin");
            GlobalSettings.SnapinDllVersion = (assembly.FirstOrDefault()).GetName().Version;
            Logger.LogMessage(MessageType.Informational, "The detected Citrix snapin dll version is:" + assembly.FirstOrDefault().GetName().Version.ToString());
            var sites = new List<XaSite>();
            
            // A missing or empty server list falls back to the local machine, and the fallback is
            // written back to GlobalSettings so it stays for later calls.
            if (GlobalSettings.XenAppServers == null || GlobalSettings.XenAppServers.Count() == 0)
            {
                GlobalSettings.XenAppServers = new string[] { "localhost" };
                Logger.LogMessage(MessageType.Informational, "No XenApp servers specified. Fetching applications only from the localhost.");
            }
           

            // Each address that yields a site becomes one XaSite; an address that throws is logged
            // and dropped, so the later loops only see sites that answered.
            foreach (var server in GlobalSettings.XenAppServers)
            {
                try
                {
                    var site = CitrixCommands.GetXenAppSite(server);
                    sites.Add(new XaSite { Name = site.Name, AdminAddress = server });
                }
                catch (Exception ex)
                {
                    Logger.LogMessage(MessageType.Error, "The server '{0}' doesn't exists or cannot be contacted. See error below.", server);
                    Logger.LogMessage(MessageType.Error, ex.ToString());
                }
            }

            foreach (var site in sites)
            {
                try
                {
                    var desktops = CitrixCommands.GetXenAppDesktops(site.AdminAddress);
                    // Desktops with delivery type None are left out and the rest are bucketed by
                    // desktop group Uid, e.g. desktops d1 and d2 in group 5 and d3 in group 7
                    // become two XaDesktopGroups; if this throws, that site's group list stays
                    // empty.
                    var xaDesktopGroups = desktops.Where(dsk => dsk.DeliveryType != Citrix.Broker.Admin.SDK.DesktopDeliveryType.None).GroupBy(dsk => dsk.DesktopGroupUid)
                                                  .Select(g => new XaDesktopGroup { DesktopGroupUid = g.Key, Desktops = g.ToList() });
                    site.DesktopGroups.AddRange(xaDesktopGroups);
                    // Power-on is requested for every site before any application details are
                    // read, so machines can boot while users and applications are gathered.
                    PowerOnDesktops(site.AdminAddress, site.DesktopGroups);
                }
                catch (Exception ex)
                {
                
                    Logger.LogMessage(MessageType.Error, "Cannot get desktops from the address '{0}'. See error below.", site.AdminAddress);
                    Logger.LogMessage(MessageType.Error, ex.ToString());
                }
            }

            // Start of the five-minute window FillAllApplicationDetails allows turned-off machines
            // to come up; it is taken after the power-on commands were sent.
            var powerOnStartedTime = DateTime.Now;

            // Unlike the two loops above, this one has no try/catch, so an exception while
            // building one site's applications ends the whole call.
            foreach (var site in sites)
            {
                var applications = GetXenAppApplications(site.AdminAddress, site.Name, site.DesktopGroups);
                site.AclApplications.AddRange(applications);
            }
            //Fill application details only from desktop groups

            #region Variables Dictionary
            var CommonRegPaths = new Dictionary<string, RegistryValue>();
            // Maps a variable name, as written between percent signs, to the HKLM key and value
            // that hold it on a target machine; values are stored under lowercased names and
            // looked up lowercased, so paths match in any casing.
            CommonRegPaths.Add("AllUsersProfile", new RegistryValue() { KeyName = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList", ValueName = "ProgramData" });

            // GetPathRoot trims the value to its drive, e.g. a SystemRoot of C:\Windows is stored
            // as C:, which is what %SystemDrive% and %HomeDrive% expand to.
            CommonRegPaths.Add("SystemDrive", new RegistryValue() { KeyName = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion", ValueName = "SystemRoot", GetPathRoot = true });
            // No ValueName: every value under the machine's environment key is stored under its
            // own lowercased name, e.g. a TEMP value becomes the variable temp.
            CommonRegPaths.Add("MachineEnvironmentVariables", new RegistryValue() { KeyName = @"System\CurrentControlSet\Control\Session Manager\Environment" });
            CommonRegPaths.Add("ProgramFiles", new RegistryValue() { KeyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion", ValueName = "ProgramFilesDir" });
            CommonRegPaths.Add("ProgramFiles(x86)", new RegistryValue() { KeyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion", ValueName = "ProgramFilesDir (x86)" });
            CommonRegPaths.Add("CommonFiles", new RegistryValue() { KeyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion", ValueName = "CommonFilesDir" });
            CommonRegPaths.Add("CommonFiles(x86)", new RegistryValue() { KeyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion", ValueName = "CommonFilesDir (x86)" });
            CommonRegPaths.Add("HomeDrive", new RegistryValue() { KeyName = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion", ValueName = "SystemRoot", GetPathRoot = true });
            CommonRegPaths.Add("SystemRoot", new RegistryValue() { KeyName = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion", ValueName = "SystemRoot" });
            #endregion
            // The same registry map is shared by all sites; the values themselves are read per
            // machine inside FillAllApplicationDetails.
            foreach (var site in sites)
            {
                FillAllApplicationDetails(site.DesktopGroups, powerOnStartedTime, site.AclApplications, site.AdminAddress, CommonRegPaths);
            }

            // merge all applications from all sites
            var allSitesApplications = new List<AclApplication>();
            foreach (var site in sites)
            {
                allSitesApplications.AddRange(site.AclApplications);
            }

            return allSitesApplications;
        }

        /// <summary>
        /// Builds the enabled applications of one site with their users and servers. Users, access
        /// policy rules and desktop groups are fetched once and shared by every application. The
        /// delivery-group user map is keyed by desktop group UUID, while XaDesktopGroups carry only
        /// the numeric Uid until the loop below copies the UUID across.
        /// </summary>
        private List<AclApplication> GetXenAppApplications(string adminAddress, string siteName, IList<XaDesktopGroup> xaDesktopGroups)
        {
            var allUsers = CitrixCommands.GetXenAppUsers(adminAddress);
            var allAccessPolicyRules = CitrixCommands.GetXenAppAccessPolicyRules(adminAddress);
            var allDesktopGroups = CitrixCommands.GetXenAppDesktopGroups(adminAddress);

            var DesktopGroupsUsers = GetDesktopGroupsUsers(allDesktopGroups
                ,allUsers
                ,allAccessPolicyRules);

            // Groups with no matching broker desktop group keep no UUID, and the pre-7.9 server
            // lookup leaves such groups out.
            foreach (var xaDesktopGroup in xaDesktopGroups)
            {
                var desktopGroup = allDesktopGroups.FirstOrDefault(grp => grp.Uid == xaDesktopGroup.DesktopGroupUid);
                if (desktopGroup != null)
                {
                    xaDesktopGroup.DesktopGroupUuid = desktopGroup.UUID;
                }
            }

            // Below 7.9 applicationGroups stays null and the application-group user map stays
            // empty, so users and servers come only from desktop groups and per-application user
            // filters.
            object applicationGroups = null;
            var AppGroupUsersIndexed = new Dictionary<System.Guid, List<AclUser>>();
            if (GlobalSettings.SnapinDllVersion >= new Version("7.9"))
            {
                applicationGroups = staticMethodInfoGetXenAppApplicationGroups.Invoke(null, new object[] { adminAddress });
                AppGroupUsersIndexed = (Dictionary<System.Guid, List<AclUser>>)staticMethodInfoGetApplicationGroupUsersFromReflection.Invoke(null, new object[] { applicationGroups, allUsers, DesktopGroupsUsers });
            }


            var allApplications = CitrixCommands.GetXenAppApplications(adminAddress);
            var aclApplications = new List<AclApplication>();

            foreach (var app in allApplications)
            {
                // Disabled applications get no entry at all, not even one without servers.
                if (!app.Enabled)
                {
                    Logger.LogMessage(MessageType.Informational, "Skipping disabled application '{0}'", app.BrowserName);
                    continue;
                }

                var aclApplication = new AclApplication
                {
                    AppID = app.BrowserName,
                    FarmName = siteName,
                    ApplicationName = app.BrowserName,
                    CommandLineExecutable = app.CommandLineExecutable,
                    IsStreamedProfile = false
                };

                string sequenceLocation;
                // An application started through the streaming launcher is treated as a package
                // only when the sequence-location metadata is also present. Its executable is then
                // replaced by that location, which FillAllApplicationDetails hands to
                // AppVPackageReader instead of reading a file on a machine.
                if (app.CommandLineExecutable.ToLower() == "ctxappvlauncher.exe" && app.MetadataMap.TryGetValue("Citrix_DesktopStudio_SequenceLocation", out sequenceLocation))
                {
                    aclApplication.IsStreamedProfile = true;
                    aclApplication.CommandLineExecutable = sequenceLocation;
                    Logger.LogMessage(MessageType.Informational, "Application '{0}' is an AppV package", aclApplication.ApplicationName);
                }

                Logger.LogMessage(MessageType.Informational, "Fetching users for application '{0}'", aclApplication.ApplicationName);
                aclApplication.Users = GetApplicationUsers(app, allUsers,AppGroupUsersIndexed,DesktopGroupsUsers, allDesktopGroups);

                Logger.LogMessage(MessageType.Informational, "Fetching servers for application '{0}'", aclApplication.ApplicationName);
                aclApplication.Servers = GetApplicationServers(app, xaDesktopGroups, adminAddress, applicationGroups);

                // Applications with no servers, which includes every Content application, are
                // dropped here after their users were already computed.
                if (aclApplication.Servers.Count > 0)
                {
                    aclApplications.Add(aclApplication);
                }
                else
                {
                    Logger.LogMessage(MessageType.Warning, "No servers found for the application '{0}'. Skipping application details and users.", aclApplication.ApplicationName);
                }
            }
            return aclApplications;
        }
        #region Users

        /// <summary>
        /// For each desktop group, unions the users admitted by its access policy rules. Within one
        /// rule, included users are taken and then anyone whose SID is in that rule's exclusions is
        /// removed; across rules the results are merged by SID. For example, rule A includes u1 and
        /// u2 and excludes u2, and rule B includes u2: the group gets u1 and u2, because an
        /// exclusion only affects its own rule.
        /// </summary>
        private Dictionary<Guid, List<AclUser>> GetDesktopGroupsUsers(IList<DesktopGroup> allDesktopGroups
            ,IList<User> allUsers 
            ,IList<AccessPolicyRule> allAccessPolicyRules)

        {
            var DelGroupsUsersDictionary = new Dictionary<Guid, List<AclUser>>();
            foreach (var dskGrp in allDesktopGroups)
            {
                var dskGrpsUsers = new List<User>();
                var allDeliveryGroupAccessPolicyRules = allAccessPolicyRules.Where(x => x.DesktopGroupUid == dskGrp.Uid);
                foreach (var accessPolicyRule in allDeliveryGroupAccessPolicyRules)
                {
                    var adrPolicyRulesUsers = new List<User>();
                    // A rule that allows anonymous users contributes nobody, and so does a rule
                    // whose include filter is off, since its list starts empty.
                    if (accessPolicyRule.IncludedUserFilterEnabled && accessPolicyRule.AllowedUsers != Citrix.Broker.Admin.SDK.AllowedUser.Anonymous)
                    {
                        foreach (User user in accessPolicyRule.IncludedUsers)
                        {
                            if (!adrPolicyRulesUsers.Contains(user))
                            {
                                adrPolicyRulesUsers.Add(user);
                            }
                        }
                    }

                    if (accessPolicyRule.ExcludedUserFilterEnabled && accessPolicyRule.AllowedUsers != Citrix.Broker.Admin.SDK.AllowedUser.Anonymous)
                    {
                        adrPolicyRulesUsers.RemoveAll(user => accessPolicyRule.ExcludedUsers.Where(validUser => validUser.SID == user.SID).Any());
                    }

                    foreach (var user in adrPolicyRulesUsers)
                    {
                        if (!dskGrpsUsers.Where(x => x.SID == user.SID).Any())
                        {
                            dskGrpsUsers.Add(user);
                        }
                    }

                }
                //Add the selected users to the delivery groups
                if (!DelGroupsUsersDictionary.ContainsKey(dskGrp.UUID))
                {       
                    
                    // Keyed by UUID; if two groups share a UUID, only the first group's users are
                    // kept.
                    DelGroupsUsersDictionary.Add(dskGrp.UUID, GetAclUsers(dskGrpsUsers, dskGrp.UUID));
                }
            }
            return DelGroupsUsersDictionary;
        }

        /// <summary>
        /// Converts broker users into AclUser records tagged with the given group ids; null or
        /// empty input yields an empty list rather than null.
        /// </summary>
        public static List<AclUser> GetAclUsers(IList<User> users, Guid? deliveryGroupUid = null, Guid? appGroupUid = null)
        {
            List<AclUser> UsersList = new List<AclUser>();
            if (users == null || users.Count == 0) return UsersList;

            foreach (var user in users)
            {

                UsersList.Add(new AclUser()
                {
                    UserName = user.Name,
                    Sid = user.SID,
                    ApplicationGroupID = appGroupUid,
                    DesktopGroupID = deliveryGroupUid
                });
            }
            return UsersList;
        }

        #endregion

        #region Application Details and Servers

        /// <summary>
        /// Reads file details for each application from one machine per desktop group. The list is
        /// consumed as it goes: a group is removed once it has been handled, has no machine, has
        /// nothing left to fill, or its machine cannot be started in time. Each removal steps i
        /// back so the next group slides into the same index. A turned-off machine that is not last
        /// is passed over with break and stays in the list.
        /// </summary>
        private static void FillAllApplicationDetails(IList<XaDesktopGroup> desktopGroups
            , DateTime powerOnStartedTime
            , IList<AclApplication> applications
            , string adminAddress
            , Dictionary<string, RegistryValue> CommonRegPaths)
        {
            for (var i = 0; i < desktopGroups.Count(); i++)
            {
                // No usable machine was marked for this group, so the first desktop is tried
                // anyway; with no desktops the Uid stays 0 and is passed to the lookup below.
                if (desktopGroups[i].ActiveMachineUid == 0)
                {
                    Logger.LogMessage(MessageType.Warning, "Failed to get application details from group {0}. Because all the machines are turned off.",
                        desktopGroups[i].DesktopGroupName);
                    // Use any random desktop to get the application details but it should
                    // be from the same desktop group.
                    desktopGroups[i].ActiveMachineUid = desktopGroups[i].Desktops.Any() ? desktopGroups[i].Desktops[0].MachineUid : 0;
                }

                // A group whose machine cannot be found is removed without trying another desktop.
                var machine = CitrixCommands.GetMachineByUid(desktopGroups[i].ActiveMachineUid, adminAddress);
                if (machine == null)
                {
                    desktopGroups.RemoveAt(i);
                    --i;
                    continue;
                }

                #region Variables Dictionary
                // Built fresh for each machine, so variable values from one machine never reach
                // another machine's paths.
                var machineEnvVariables = new Dictionary<string, string>();
                if (GlobalSettings.RemoteRegistryCheck)
                {
                    // A machine that is off or unreachable leaves its variables unresolved.
                    try
                    {
                        ResolveRegValues(machine.IPAddress, machineEnvVariables, CommonRegPaths);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogMessage(MessageType.Error, "Cannot read the registry of {0}. See error below.", machine.MachineName);
                        Logger.LogMessage(MessageType.Error, ex.ToString());
                    }
                }
                #endregion

                // The join keeps only applications published on this machine and not yet given
                // evidence, so an application already read through an earlier group is not read
                // again; the query is lazy and runs when the foreach enumerates it.
                var requiredServerAppVapplications = applications
                                                        // Create a tuple which will hold the published applications list along with aclApplication
                                                        .Join(machine.PublishedApplications, app => app.AppID, dskApp => dskApp, (app, dskApp) => new { app, dskApp })
                                                        // Do not fill app details if already filled
                                                        .Where(c => !c.app.FoundEvidence)
                                                        .Where(c => c.app.IsStreamedProfile)
                                                        .Select(c => c.app);

                // Packages are filled from the application alone, without the machine's address,
                // and before the power-state check, so they are handled even when the machine is
                // off.
                foreach (var app in requiredServerAppVapplications)
                {
                    Logger.LogMessage(MessageType.Informational, "Processing App-V package '{0}' for installer evidence", app.ApplicationName);
                    AppVPackageReader.FillApplicationDetails(app);
                }

                // Also lazy: Any() and the later foreach each rerun the join, so applications that
                // gained FoundEvidence in between drop out.
                IEnumerable<AclApplication> requiredServerApplications = applications
                                                        // Create a tuple which will hold the published applications list along with aclApplication
                                                        .Join(machine.PublishedApplications, app => app.AppID, dskApp => dskApp, (app, dskApp) => new { app, dskApp })
                                                        // Do not fill app details if already filled
                                                        .Where(c => !c.app.FoundEvidence)
                                                        .Where(c => !c.app.IsStreamedProfile)
                                                        .Select(c => c.app);

                // Nothing left to read on this machine, so the group is finished even if the
                // machine is off and no wait happens for it.
                if (!requiredServerApplications.Any())
                {
                    desktopGroups.RemoveAt(i);
                    --i;
                    continue;
                }

                switch (machine.MachineInternalState)
                {
                    case MachineInternalState.TurnedOff:
                    {
                        // A machine that cannot be powered on will not come up by waiting, so its
                        // group is dropped.
                        if (!IsPowerOnSupported(machine))
                        {
                            desktopGroups.RemoveAt(i);
                            --i;
                            break;
                        }

                        // Check if the machine failed to start. Generally this will
                        // happen if the machine doesn't have vm tools version or the
                        // vm is powered off from vCenter without turning off OS.
                        if (!machine.PowerActionPending && machine.PowerState == Citrix.Broker.Admin.SDK.PowerState.TransitioningToUnknown)
                        {
                            // No pending power action while the power state moves to unknown is
                            // taken as a failed start.
                            Logger.LogMessage(MessageType.Warning, "Failed to get application details from {0}. Failed to start. Internal fault state: {1}",
                                machine.MachineName, machine.FaultState.ToString());

                            desktopGroups.RemoveAt(i);
                            --i;
                            break;
                        }

                        // Check if the machine is stuck in start attempt and there is
                        // no proper error state.
                        if (DateTime.Now.Subtract(powerOnStartedTime).TotalMinutes > 5)
                        {
                            // The five minutes count from powerOnStartedTime, shared by all
                            // groups, so later groups only get what is left of the window.
                            Logger.LogMessage(MessageType.Warning, "Failed to get application details from {0}. Command timed out.", machine.MachineName);

                            desktopGroups.RemoveAt(i);
                            --i;
                            break;
                        }

                        // Check if this is the last machine then wait for it.
                        if (i + 1 == desktopGroups.Count())
                        {
                            // The loop pauses only when the turned-off group is last. Setting i to
                            // -1 makes the loop's increment restart at index 0, so groups kept
                            // earlier are checked again with a freshly fetched machine state.
                            Thread.Sleep(30 * 1000);
                            i = -1;
                            continue;
                        }

                        break;

                    }
                    default:
                        {
                            //If Remote Registry check is enabled
                            if (GlobalSettings.RemoteRegistryCheck)
                            {
                                // Rewrites CommandLineExecutable on the applications themselves
                                // using this machine's registry values; paths whose variables
                                // cannot all be resolved are left as they were.
                                ReplaceEnvironmentVariablesInPathFromRegistry(machineEnvVariables, ref requiredServerApplications);
                            }
                            else
                            {
                                Logger.LogMessage(MessageType.Informational, "Registry check is disabled for remote machines variables will be resolved via localhost");
                            }

                            // Applications with an empty executable get no evidence here, so a
                            // later group's machine may still pick them up through the join.
                            foreach (var app in requiredServerApplications)
                            {
                                if (String.IsNullOrEmpty(app.CommandLineExecutable))
                                {

                                    Logger.LogMessage(MessageType.Warning, "CommandLineExecutable for application '{0}' is empty. Could not get file details.", app.ApplicationName);
                                    continue;
                                }

                                // The machine's IP address is used as the host of the network
                                // path.
                                FillServerHostedApplicationDetails(app, machine.IPAddress);
                            }
                            // Remove this desktop group to not retrieve application again.
                            desktopGroups.RemoveAt(i);
                            // Decrease i so that the for loop will pick the next desktop
                            --i;

                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Replaces every %name% in each application's executable with values keyed by lowercased
        /// name. Resolution is all or nothing: %SystemDrive%\Tools\%Foo%\a.exe with systemdrive
        /// known but foo unknown stops at foo and leaves the path untouched. A path with no
        /// variables is left as it is. The ref sequence is never reassigned; only the application
        /// objects change.
        /// </summary>
        public static void ReplaceEnvironmentVariablesInPathFromRegistry(Dictionary<string, string> RegValue, ref IEnumerable<AclApplication> requiredServerApplications)
        {
            foreach (var app in requiredServerApplications)
            {
                if (String.IsNullOrEmpty(app.CommandLineExecutable))
                {

                    Logger.LogMessage(MessageType.Warning, "CommandLineExecutable for application '{0}' is empty. Could not get file details.", app.ApplicationName);
                }
                else
                {
                    
                    List<string> variablesInPath = GetParsedVariables(app.CommandLineExecutable);
                    if (variablesInPath.Count == 0)
                    {
                        //Means path has no enxironment variables. Add nothing
                    }
                    else
                    {
                        bool resolved = false;
                        string tempCommandLineExecutable = app.CommandLineExecutable;

                        foreach (var path in variablesInPath)
                        {
                            resolved = ResolveVariable(path, ref tempCommandLineExecutable, RegValue);
                            if (!resolved)
                            {
                                break;
                            }
                        }

                        if (resolved)
                        {
                            app.CommandLineExecutable = tempCommandLineExecutable;
                        }
                        else
                        {
                            Logger.LogMessage(MessageType.Error, "Could not resolve the environment variables for application {0} the Path was {1}", app.ApplicationName, app.CommandLineExecutable);
                            Logger.LogMessage(MessageType.Error, "Continuing with the next application");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads each mapped variable through the machine's 64-bit HKLM view over the remote
        /// registry, skipping names already present. A remote connection is opened and disposed for
        /// each variable. A connection failure propagates to the caller, which logs it and
        /// continues without the values.
        /// </summary>
        private static void ResolveRegValues(string MachineIPAddress, Dictionary<string, string> regValue, Dictionary<string, RegistryValue> commonRegPaths)
        {
            // Resolve registry values
            foreach (var variableName in commonRegPaths.Keys)
            {
                string existingValue;
                if (!regValue.TryGetValue(variableName, out existingValue))
                {
                    using (var remoteHklm = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, MachineIPAddress, RegistryView.Registry64))
                    {
                        QueryRegistry(MachineIPAddress, regValue, commonRegPaths, variableName, remoteHklm);
                    }
                }
            }
        }
        /// <summary>
        /// Fetch the required registries from the remote Machine
        /// </summary>
        /// <param name="MachineIPAddress">IP Address of the Remote Machine</param>
        /// <param name="regValue">Dictionary implementation to save and check if information is already present in Registry</param>
        /// <param name="commonRegPaths">Registry paths to fetch</param>
        /// <param name="variableName">the current value in CommonRegPaths which is being queried</param>
        /// <param name="remoteHklm">Registry Key to do the query on</param>
        private static void QueryRegistry(string MachineIPAddress, Dictionary<string, string> regValue, Dictionary<string, RegistryValue> commonRegPaths, string variableName, RegistryKey remoteHklm)
        {
            // A missing key stores nothing and raises no error, since OpenSubKey returns null for
            // it.
            using (var requestedKey = remoteHklm.OpenSubKey(commonRegPaths[variableName].KeyName, /*writable:*/ false))
            {
                if (requestedKey != null)
                {
                    // Entries without a value name: fetch all ValueNames of that key
                    if (String.IsNullOrEmpty(commonRegPaths[variableName].ValueName))
                    {
                        // Enumerates every value of the key and stores each one found under its
                        // lowercased name.
                        foreach (var ValueName in requestedKey.GetValueNames())
                        {
                            string existingValue;
                            if (!regValue.TryGetValue(ValueName, out existingValue))
                            {
                                // The sentinel default marks a missing value; a value that is not
                                // a string fails the cast, and the exception reaches the caller's
                                // catch, ending that machine's registry read.
                                var registryValue = (string)requestedKey.GetValue(ValueName, "DoesNotExist");
                                Logger.LogMessage(MessageType.Informational, "The key {0} on machine {1} =  {2}", ValueName.ToLower(), MachineIPAddress, registryValue);
                                if (registryValue != "DoesNotExist")
                                {
                                    regValue[ValueName.ToLower()] = registryValue;
                                };
                            }
                        }
                    }
                    // This will be called for keys (Values to be fetched) which have a Value name instead of the empty value
                    else
                    {
                        // Single-value entries are stored under their map name lowercased, e.g.
                        // ProgramFiles(x86) becomes programfiles(x86).
                        var registryValue = (string)requestedKey.GetValue(commonRegPaths[variableName].ValueName, "DoesNotExist");
                        Logger.LogMessage(MessageType.Informational, "The value of {0} on machine {1} = {2}", variableName, MachineIPAddress, registryValue);

                        if (registryValue != "DoesNotExist")
                        {
                            if (commonRegPaths[variableName].GetPathRoot)
                            {
                                // Path.GetPathRoot turns C:\Windows into C:\, and removing the
                                // backslash leaves C:.
                                regValue[variableName.ToLower()] = Path.GetPathRoot(registryValue).Replace("\\", "");
                            }
                            else
                            {
                                regValue[variableName.ToLower()] = registryValue;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resolve a single Variable
        /// </summary>
        /// <param name="variable">Variable to Resolve e.g SystemDrive</param>
        /// <param name="tempCommandLineExecutable">The Command Line Executable path used for resolution</param>
        /// <param name="RegValue">A dictionary implementation that contains all the resolved variables</param>
        private static bool ResolveVariable(string variable, ref string tempCommandLineExecutable, Dictionary<string, string> RegValue)
        {
            // Looks up the lowercased name but replaces the name exactly as it appears between
            // percent signs, which is how GetParsedVariables returned it; an unknown name returns
            // false and leaves the path unchanged.
            bool variableResolved = false;
            string value;
            if (RegValue.TryGetValue(variable.ToLower(), out value))
            {
                variableResolved = true;
                tempCommandLineExecutable = tempCommandLineExecutable.Replace("%" + variable + "%", value);
            }
            return variableResolved;
        }

        /// <summary>
        /// Splitting on % puts variable names at the odd positions. %ProgramFiles%\App\%Sub%\a.exe
        /// splits into an empty string, ProgramFiles, \App\, Sub and \a.exe, so ProgramFiles and
        /// Sub are returned. A path without % gives an empty list, and a single stray % makes the
        /// text after it count as a name.
        /// </summary>
        public static List<string> GetParsedVariables(string path)
        {
            List<string> variablesInPath = new List<string>();
            int count = 0;

            //Split the path of commandlineExecutable by %
            foreach (var part in path.Split('%'))
            {

                if ((count % 2) != 0)
                {
                    Console.WriteLine("found environment variable {0}", part);
                    variablesInPath.Add(part);
                }
                count++;
            }
            return variablesInPath;
        }

        /// <summary>
        /// Fill server hosted application details on the desktop group from the given server.
        /// </summary>
        public static void FillServerHostedApplicationDetails(AclApplication application, string serverDnsName)
        {
            // ApplicationFileName is first taken from the command line so it stays filled even
            // when the file cannot be read.
            string commandLine = application.CommandLineExecutable;
            Logger.LogMessageOnVerbosity(2, MessageType.Informational, "Attempting to resolve file path '{0} on '{1}'", commandLine, serverDnsName);
            application.ApplicationFileName = Path.GetFileName(commandLine);

            string path;
            // Without the registry step, variables are expanded with this process's own
            // environment rather than the target machine's; with it, the path was already
            // rewritten by ReplaceEnvironmentVariablesInPathFromRegistry.
            if (!GlobalSettings.RemoteRegistryCheck)
            {
                path = Environment.ExpandEnvironmentVariables(commandLine);
            }
            else
            {
                path = commandLine;
            }
            Logger.LogMessageOnVerbosity(2, MessageType.Informational, "Path after expanding variables: '{0}'", path);

            string modifiedPath;
            // Replace local drive with the network drive, e.g. C: with C$
            if (IsUNC(path))
            {
                modifiedPath = StripCommandLineParameters(path);
            }
            else
            {
                // A local path becomes an administrative share on the server. For example,
                // C:\Program Files\App\app.exe /q on host srv becomes \\srv\C$\Program
                // Files\App\app.exe; every colon is replaced, not just the drive's.
                modifiedPath = String.Format(@"\\{0}\{1}", serverDnsName, StripCommandLineParameters(path).Replace(@":", "$"));
            }

            Logger.LogMessageOnVerbosity(2, MessageType.Informational, "Path after converting local path to network path: '{0}'", modifiedPath);
            Logger.LogMessage(MessageType.Informational, "Attempting to resolve file properties from '{0}'", modifiedPath);
            try
            {
                string fileName, productVersion, companyName, description;

                // FoundEvidence is set only when file info is returned; a false result leaves it
                // as it was, while an exception sets it to false.
                if (DataHelper.GetFileInfo(modifiedPath, out fileName, out productVersion, out companyName, out description))
                {
                    application.ApplicationFileName = fileName;
                    application.ApplicationVersion = productVersion;
                    application.ApplicationPublisher = companyName;
                    application.ApplicationDescription = description;
                    application.FoundEvidence = true;
                    Logger.LogMessage(MessageType.Informational, "Successfully resolved file properties from '{0}' on server '{1}'", commandLine, serverDnsName);
                }
            }
            catch
            {
                application.FoundEvidence = false;
                Logger.LogMessage(MessageType.Error, "File '{0}' could not be read or found.", modifiedPath);
            }

        }

        /// <summary>
        /// Check if the given path is UNC or not
        /// </summary>
        public static bool IsUNC(string value)
        {
            // True only when the first two characters are both backslashes; null, empty or
            // one-character input gives false.
            if (string.IsNullOrEmpty(value)) return false;

            var firstTwoChars = value.Take(2).ToArray();
            return firstTwoChars.Length == 2 && firstTwoChars[0] == '\\' && firstTwoChars[1] == '\\';
        }

        /// <summary>
        /// Strips off command line parameters.
        /// </summary>
        public static string StripCommandLineParameters(string value)
        {
            if (string.IsNullOrEmpty(value)) return "";
            // Cuts right after the first .exe, matched case-insensitively, e.g. App.EXE -silent
            // becomes App.EXE; a path without .exe is returned whole, with any arguments.
            int idx = value.ToLower().IndexOf(".exe");
            if (idx == -1) return value;
            return value.Substring(0, idx + ".exe".Length);
        }

        /// <summary>
        /// Return the servers where application is installed.
        /// </summary>
        private Dictionary<string, AclServer> GetApplicationServers(Citrix.Broker.Admin.SDK.Application app, IList<XaDesktopGroup> desktopGroups, string adminAddress, object applicationGroups)
        {
            // Returns one server entry for each desktop group that serves the application, keyed
            // by the group UUID string. Content applications get none, which makes
            // GetXenAppApplications drop them.
            var servers = new Dictionary<string, AclServer>();
            if (app.ApplicationType == Citrix.Broker.Admin.SDK.ApplicationType.Content)
            {
                return servers;
            } 

            IEnumerable<XaDesktopGroup> appDesktopGroups = null;
            if(GlobalSettings.SnapinDllVersion >= new Version("7.9"))
            {
                // At 7.9 and later, the reflection method receives the application, the site's
                // groups, the application groups and appDesktopGroups, which is still null at this
                // point; its result is cast to the group sequence.
                appDesktopGroups = (IEnumerable<XaDesktopGroup>)staticMethodInfoAddServersForAppGroups.Invoke(null, new object[] { app
                                                                                                                , desktopGroups
                                                                                                                , applicationGroups
                                                                                                                , appDesktopGroups });
            }
            else
            {
                // Before 7.9 a group counts when the application lists its Uid and the group was
                // matched to a broker UUID earlier.
                appDesktopGroups = desktopGroups.Where(grp => app.AssociatedDesktopGroupUids.Contains(grp.DesktopGroupUid) && grp.DesktopGroupUuid.HasValue);
            }
          
            foreach (var dskGrp in appDesktopGroups)
            {
                // Dictionary.Add throws if two groups yield the same UUID key.
                servers.Add(dskGrp.DesktopGroupUuid.ToString(), new AclServer
                {
                    DesktopGroupUuid = dskGrp.DesktopGroupUuid
                });
            }
            return servers;
        }

        /// <summary>
        /// Collects users in three steps, appended without removing duplicates. First come the
        /// users named in the application's own filter, with no group ids. Next come the users of
        /// each associated desktop group, found through its UUID. Last, at 7.9 and later, the
        /// reflection method is given the list; its return value is discarded, so only the changes
        /// it makes to the passed list reach the result.
        /// </summary>
        private List<AclUser> GetApplicationUsers(Citrix.Broker.Admin.SDK.Application app, IList<User> allUsers,Dictionary<Guid,List<AclUser>> AppGroupUsersIndexed,Dictionary<Guid,List<AclUser>> DeliveryGroupUsersIndexed, IList<DesktopGroup> allDesktopGroup)
        {    
            var userslist = new List<AclUser>();
            if (app.UserFilterEnabled)
            {
                Logger.LogMessage(MessageType.Informational, "User filtering enabled for app.");
                // Matches on exact, case-sensitive Name, not on SID.
                var users = allUsers.Where(user => Array.Exists(app.AssociatedUserNames, userName => userName == user.Name));
                
                foreach(var user in users)
                {
                    userslist.Add(AddAclUserWithID(user));
                }
                Logger.LogMessage(MessageType.Informational, "Found {0} SIDs filtered to this app.", users.Count());
            }
            if (app.AssociatedDesktopGroupUids.Count() != 0)
            {
                foreach (var dg in app.AssociatedDesktopGroupUids)
                {
                    var indivDGUsersList = new List<AclUser>();
                    // The numeric Uid is translated to the UUID that the desktop-group user map is
                    // keyed by.
                    DeliveryGroupUsersIndexed.TryGetValue(allDesktopGroup.Where(x => x.Uid == dg).FirstOrDefault().UUID, out indivDGUsersList);
                    if (indivDGUsersList.Count() != 0)
                    {
                        foreach(var user in indivDGUsersList)
                        {
                            userslist.Add(user);
                        }
                    }
                }
            }
            
            if (GlobalSettings.SnapinDllVersion >= new Version("7.9"))
            {
                staticMethodInfoGetUsersFromReflection.Invoke(null, new object[]{app
                                                           ,AppGroupUsersIndexed
                                                           ,userslist});
            }
            return userslist;
        }

        /// <summary>
        /// A null user gives an empty AclUser rather than null, so the caller still adds an entry.
        /// </summary>
        public static AclUser AddAclUserWithID( User user, Guid? deliveryGroupUid = null, Guid? appGroupUid = null)
        {
            if (user == null)
            {
                return new AclUser();
            }
            return new AclUser
            {
                UserName = user.Name,
                Sid = user.SID,
                ApplicationGroupID = appGroupUid,
                DesktopGroupID = deliveryGroupUid
            };
        }
        #endregion

        #region Machine power on
        /// <summary>
        /// Turn on all desktops which can be powered on
        /// </summary>
        /// <param name="adminAddress"></param>
        /// <param name="desktopGroups"></param>
        private void PowerOnDesktops(string adminAddress, IList<XaDesktopGroup> desktopGroups)
        {
            // Marks at most one machine per group as active. A desktop that is already usable is
            // preferred; otherwise power-on is sent to the first desktop that supports it, without
            // waiting for it to boot. If neither exists, ActiveMachineUid is left unset.
            foreach (var dskGrp in desktopGroups)
            {
                // && binds tighter than ||, so Unknown counts only together with
                // NoPowerSchemeManaging, while On, Suspended and Unmanaged count on their own.
                var activeDesktop = dskGrp.Desktops.FirstOrDefault(dsk => 
                        dsk.PowerState == Citrix.Broker.Admin.SDK.PowerState.On     // Machine is running
                        || dsk.PowerState == Citrix.Broker.Admin.SDK.PowerState.Suspended   //Machine is hibernated 
                        || dsk.PowerState == Citrix.Broker.Admin.SDK.PowerState.Unmanaged   //Machine power state is not being tracked and controlled by XenDesktop. This state is only for machines that are not Citrix-provisioned 
                        || dsk.PowerState == Citrix.Broker.Admin.SDK.PowerState.Unknown && dsk.MachineInternalState == Citrix.Broker.Admin.SDK.MachineInternalState.NoPowerSchemeManaging);  //VDAs(Non-provisioned) are set to the Unknown power state
                if (activeDesktop != null)
                {
                    dskGrp.ActiveMachineUid = activeDesktop.MachineUid;
                }
                else
                {
                    foreach (var desktop in dskGrp.Desktops)
                    {
                        if (PowerOnDesktop(desktop, adminAddress))
                        {
                            dskGrp.ActiveMachineUid = desktop.MachineUid;
                            break;
                        }
                    }
                }
            }
        }

        private bool PowerOnDesktop(Citrix.Broker.Admin.SDK.Desktop desktop, string adminAddress)
        {
            // Returns true as soon as the command is sent; whether the machine actually starts is
            // checked later in FillAllApplicationDetails.
            var machine = CitrixCommands.GetMachineByUid(desktop.MachineUid, adminAddress);
            if (machine == null || !IsPowerOnSupported(machine))
            {
                Logger.LogMessage(MessageType.Warning, "{0} doesn't support power on command. Please turn on the machine manually to get XenApp application details.", desktop.MachineName);
                return false;
            }
            else
            {
                Logger.LogMessage(MessageType.Warning, "Sending PowerOn command to {0} to get XenApp application details.", desktop.MachineName);
                CitrixCommands.PowerOnMachine(machine.MachineName, adminAddress);
                return true;
            }
        }

        private static bool IsPowerOnSupported(Citrix.Broker.Admin.SDK.Machine machine)
        {
            // SupportedPowerActions holds action names as strings, so the enum value is compared
            // by its name.
            if (machine.SupportedPowerActions.Contains(Citrix.Broker.Admin.SDK.PowerManagementAction.TurnOn.ToString()))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
