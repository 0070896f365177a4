/*
 * Builds a PowerShell Get-BrokerApplication command from values a caller assigns, and turns the
 * cmdlet's output into a typed collection. Each property setter writes through to one inner
 * GetBrokerApplicationCommand object, which is the only store of the values, and also raises a
 * matching private flag. The Command getter walks those flags in a fixed order and adds a named
 * parameter only for properties whose setter has run. The expected order is: construct the
 * wrapper, assign the wanted properties, read Command and run it, then pass the returned PSObject
 * collection to ConvertResult. Flags are never cleared, so one instance keeps sending every
 * parameter it was ever given.
 */
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Citrix.Broker.Admin.SDK;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    /// <summary>
    /// This class acts as a wrapper around the GetBrokerApplicationCommand. The usage of this class
    /// will enable us to make this importer vendor agnostic as it can hide away the underlying command
    /// </summary>
    public class GetBrokerApplicationCommandWrapper<T> : ICommandWrapper<T>
    {
        /// <summary>
        /// Backing store for every property value. The getters read from here, so the values placed
        /// into a built Command are whatever this object holds at the moment Command is read.
        /// </summary>
        private GetBrokerApplicationCommand _GetBrokerApplicationCommand;
        /// <summary>
        /// One flag per property records whether its setter has been called. Flags are needed
        /// because many values are ints, bools or Guids whose defaults cannot be told apart from a
        /// deliberate choice. Setting Uid to 0 must still send "Uid" with 0, while never touching
        /// Uid must send no Uid at all. Each flag starts false, only a setter turns it true, and
        /// nothing in the class turns one back to false.
        /// </summary>
        private bool _Uid_set = false;
        private bool _Name_set = false;
        private bool _AdminFolderName_set = false;
        private bool _AdminFolderUid_set = false;
        private bool _AllAssociatedDesktopGroupUid_set = false;
        private bool _AllAssociatedDesktopGroupUUID_set = false;
        private bool _ApplicationName_set = false;
        private bool _ApplicationType_set = false;
        private bool _AssociatedApplicationGroupUid_set = false;
        private bool _AssociatedApplicationGroupUUID_set = false;
        private bool _AssociatedDesktopGroupPriority_set = false;
        private bool _AssociatedDesktopGroupUid_set = false;
        private bool _AssociatedDesktopGroupUUID_set = false;
        private bool _AssociatedUserFullName_set = false;
        private bool _AssociatedUserName_set = false;
        private bool _AssociatedUserSID_set = false;
        private bool _AssociatedUserUPN_set = false;
        private bool _BrowserName_set = false;
        private bool _ClientFolder_set = false;
        private bool _CommandLineArguments_set = false;
        private bool _CommandLineExecutable_set = false;
        private bool _CpuPriorityLevel_set = false;
        private bool _Description_set = false;
        private bool _Enabled_set = false;
        private bool _HomeZoneName_set = false;
        private bool _HomeZoneOnly_set = false;
        private bool _HomeZoneUid_set = false;
        private bool _IconFromClient_set = false;
        private bool _IconUid_set = false;
        private bool _IgnoreUserHomeZone_set = false;
        private bool _LocalLaunchDisabled_set = false;
        private bool _MaxPerMachineInstances_set = false;
        private bool _MaxPerUserInstances_set = false;
        private bool _MaxTotalInstances_set = false;
        private bool _MetadataKey_set = false;
        private bool _Metadata_set = false;
        private bool _PublishedName_set = false;
        private bool _SecureCmdLineArgumentsEnabled_set = false;
        private bool _ShortcutAddedToDesktop_set = false;
        private bool _ShortcutAddedToStartMenu_set = false;
        private bool _StartMenuFolder_set = false;
        private bool _Tag_set = false;
        private bool _UserFilterEnabled_set = false;
        private bool _UUID_set = false;
        private bool _Visible_set = false;
        private bool _WaitForPrinterCreation_set = false;
        private bool _WorkingDirectory_set = false;
        private bool _DesktopUid_set = false;
        private bool _ApplicationGroupUid_set = false;
        private bool _SessionUid_set = false;
        private bool _UserSID_set = false;
        private bool _DesktopGroupUid_set = false;
        private bool _MachineConfigurationUid_set = false;
        private bool _Property_set = false;
        private bool _ReturnTotalRecordCount_set = false;
        private bool _MaxRecordCount_set = false;
        private bool _Skip_set = false;
        private bool _SortBy_set = false;
        private bool _Filter_set = false;
        private bool _AdminAddress_set = false;
        private bool _BearerToken_set = false;

        /// <summary>
        /// Creates the inner command object once. All setters and getters of this instance share
        /// it, and each wrapper instance gets its own.
        /// </summary>
        public GetBrokerApplicationCommandWrapper()
        {
            _GetBrokerApplicationCommand = new GetBrokerApplicationCommand();
        }

        /// <summary>
        /// The same shape repeats for every property below: the getter reads from the inner command
        /// and the setter marks the flag before storing the value. The flag is raised even when the
        /// assigned value equals what the inner object already holds. Assignment alone, not the
        /// value, decides whether "Uid" appears in the built command.
        /// </summary>
        public int Uid
        {
            get { return _GetBrokerApplicationCommand.Uid; }
            set
            {
                // The flag is raised before the value is stored. If storing into the inner object
                // throws, the flag is already true, and a later Command read still adds "Uid" with
                // whatever value the inner object then holds.
                _Uid_set = true; _GetBrokerApplicationCommand.Uid = value;
            }
        }

        /// <summary>
        /// For string properties, assigning null still raises the flag. The Command getter will
        /// then add a "Name" parameter carrying null rather than leaving it out.
        /// </summary>
        public string Name
        {
            get { return _GetBrokerApplicationCommand.Name; }
            set
            {
                _Name_set = true; _GetBrokerApplicationCommand.Name = value;
            }
        }

        public string AdminFolderName
        {
            get { return _GetBrokerApplicationCommand.AdminFolderName; }
            set
            {
                _AdminFolderName_set = true; _GetBrokerApplicationCommand.AdminFolderName = value;
            }
        }

        public int AdminFolderUid
        {
            get { return _GetBrokerApplicationCommand.AdminFolderUid; }
            set
            {
                _AdminFolderUid_set = true; _GetBrokerApplicationCommand.AdminFolderUid = value;
            }
        }

        public int AllAssociatedDesktopGroupUid
        {
            get { return _GetBrokerApplicationCommand.AllAssociatedDesktopGroupUid; }
            set
            {
                _AllAssociatedDesktopGroupUid_set = true; _GetBrokerApplicationCommand.AllAssociatedDesktopGroupUid = value;
            }
        }

        /// <summary>
        /// Guid values are passed as they are. Assigning Guid.Empty marks the flag and sends an
        /// empty Guid, so it is not treated as "no value".
        /// </summary>
        public Guid AllAssociatedDesktopGroupUUID
        {
            get { return _GetBrokerApplicationCommand.AllAssociatedDesktopGroupUUID; }
            set
            {
                _AllAssociatedDesktopGroupUUID_set = true; _GetBrokerApplicationCommand.AllAssociatedDesktopGroupUUID = value;
            }
        }

        public string ApplicationName
        {
            get { return _GetBrokerApplicationCommand.ApplicationName; }
            set
            {
                _ApplicationName_set = true; _GetBrokerApplicationCommand.ApplicationName = value;
            }
        }

        /// <summary>
        /// ApplicationType is an SDK enum, and the enum value itself, not a name string, is what
        /// later goes into the parameter list. CpuPriorityLevel below works the same way.
        /// </summary>
        public ApplicationType ApplicationType
        {
            get { return _GetBrokerApplicationCommand.ApplicationType; }
            set
            {
                _ApplicationType_set = true; _GetBrokerApplicationCommand.ApplicationType = value;
            }
        }

        public int AssociatedApplicationGroupUid
        {
            get { return _GetBrokerApplicationCommand.AssociatedApplicationGroupUid; }
            set
            {
                _AssociatedApplicationGroupUid_set = true; _GetBrokerApplicationCommand.AssociatedApplicationGroupUid = value;
            }
        }

        public Guid AssociatedApplicationGroupUUID
        {
            get { return _GetBrokerApplicationCommand.AssociatedApplicationGroupUUID; }
            set
            {
                _AssociatedApplicationGroupUUID_set = true; _GetBrokerApplicationCommand.AssociatedApplicationGroupUUID = value;
            }
        }

        public int AssociatedDesktopGroupPriority
        {
            get { return _GetBrokerApplicationCommand.AssociatedDesktopGroupPriority; }
            set
            {
                _AssociatedDesktopGroupPriority_set = true; _GetBrokerApplicationCommand.AssociatedDesktopGroupPriority = value;
            }
        }

        public int AssociatedDesktopGroupUid
        {
            get { return _GetBrokerApplicationCommand.AssociatedDesktopGroupUid; }
            set
            {
                _AssociatedDesktopGroupUid_set = true; _GetBrokerApplicationCommand.AssociatedDesktopGroupUid = value;
            }
        }

        public Guid AssociatedDesktopGroupUUID
        {
            get { return _GetBrokerApplicationCommand.AssociatedDesktopGroupUUID; }
            set
            {
                _AssociatedDesktopGroupUUID_set = true; _GetBrokerApplicationCommand.AssociatedDesktopGroupUUID = value;
            }
        }

        public string AssociatedUserFullName
        {
            get { return _GetBrokerApplicationCommand.AssociatedUserFullName; }
            set
            {
                _AssociatedUserFullName_set = true; _GetBrokerApplicationCommand.AssociatedUserFullName = value;
            }
        }

        public string AssociatedUserName
        {
            get { return _GetBrokerApplicationCommand.AssociatedUserName; }
            set
            {
                _AssociatedUserName_set = true; _GetBrokerApplicationCommand.AssociatedUserName = value;
            }
        }

        public string AssociatedUserSID
        {
            get { return _GetBrokerApplicationCommand.AssociatedUserSID; }
            set
            {
                _AssociatedUserSID_set = true; _GetBrokerApplicationCommand.AssociatedUserSID = value;
            }
        }

        public string AssociatedUserUPN
        {
            get { return _GetBrokerApplicationCommand.AssociatedUserUPN; }
            set
            {
                _AssociatedUserUPN_set = true; _GetBrokerApplicationCommand.AssociatedUserUPN = value;
            }
        }

        public string BrowserName
        {
            get { return _GetBrokerApplicationCommand.BrowserName; }
            set
            {
                _BrowserName_set = true; _GetBrokerApplicationCommand.BrowserName = value;
            }
        }

        public string ClientFolder
        {
            get { return _GetBrokerApplicationCommand.ClientFolder; }
            set
            {
                _ClientFolder_set = true; _GetBrokerApplicationCommand.ClientFolder = value;
            }
        }

        public string CommandLineArguments
        {
            get { return _GetBrokerApplicationCommand.CommandLineArguments; }
            set
            {
                _CommandLineArguments_set = true; _GetBrokerApplicationCommand.CommandLineArguments = value;
            }
        }

        public string CommandLineExecutable
        {
            get { return _GetBrokerApplicationCommand.CommandLineExecutable; }
            set
            {
                _CommandLineExecutable_set = true; _GetBrokerApplicationCommand.CommandLineExecutable = value;
            }
        }

        public CpuPriorityLevel CpuPriorityLevel
        {
            get { return _GetBrokerApplicationCommand.CpuPriorityLevel; }
            set
            {
                _CpuPriorityLevel_set = true; _GetBrokerApplicationCommand.CpuPriorityLevel = value;
            }
        }

        public string Description
        {
            get { return _GetBrokerApplicationCommand.Description; }
            set
            {
                _Description_set = true; _GetBrokerApplicationCommand.Description = value;
            }
        }

        /// <summary>
        /// For bool properties, assigning false is the case the flag exists for. With Enabled =
        /// false the flag is set and the built command gets "Enabled" with false, whereas an
        /// untouched Enabled contributes nothing.
        /// </summary>
        public bool Enabled
        {
            get { return _GetBrokerApplicationCommand.Enabled; }
            set
            {
                _Enabled_set = true; _GetBrokerApplicationCommand.Enabled = value;
            }
        }

        public string HomeZoneName
        {
            get { return _GetBrokerApplicationCommand.HomeZoneName; }
            set
            {
                _HomeZoneName_set = true; _GetBrokerApplicationCommand.HomeZoneName = value;
            }
        }

        public bool HomeZoneOnly
        {
            get { return _GetBrokerApplicationCommand.HomeZoneOnly; }
            set
            {
                _HomeZoneOnly_set = true; _GetBrokerApplicationCommand.HomeZoneOnly = value;
            }
        }

        /// <summary>
        /// This property is nullable, so a caller can assign null. The flag still turns true, so
        /// null becomes a value to send rather than an absence.
        /// </summary>
        public Guid? HomeZoneUid
        {
            get { return _GetBrokerApplicationCommand.HomeZoneUid; }
            set
            {
                _HomeZoneUid_set = true; _GetBrokerApplicationCommand.HomeZoneUid = value;
            }
        }

        public bool IconFromClient
        {
            get { return _GetBrokerApplicationCommand.IconFromClient; }
            set
            {
                _IconFromClient_set = true; _GetBrokerApplicationCommand.IconFromClient = value;
            }
        }

        /// <summary>
        /// As with HomeZoneUid, assigning null to this nullable int marks it as set.
        /// </summary>
        public int? IconUid
        {
            get { return _GetBrokerApplicationCommand.IconUid; }
            set
            {
                _IconUid_set = true; _GetBrokerApplicationCommand.IconUid = value;
            }
        }

        public bool IgnoreUserHomeZone
        {
            get { return _GetBrokerApplicationCommand.IgnoreUserHomeZone; }
            set
            {
                _IgnoreUserHomeZone_set = true; _GetBrokerApplicationCommand.IgnoreUserHomeZone = value;
            }
        }

        public bool LocalLaunchDisabled
        {
            get { return _GetBrokerApplicationCommand.LocalLaunchDisabled; }
            set
            {
                _LocalLaunchDisabled_set = true; _GetBrokerApplicationCommand.LocalLaunchDisabled = value;
            }
        }

        /// <summary>
        /// The instance limits are plain ints, so 0 is a legal value to send. Assigning
        /// MaxPerMachineInstances = 0 adds the parameter with 0, while leaving it alone adds
        /// nothing.
        /// </summary>
        public int MaxPerMachineInstances
        {
            get { return _GetBrokerApplicationCommand.MaxPerMachineInstances; }
            set
            {
                _MaxPerMachineInstances_set = true; _GetBrokerApplicationCommand.MaxPerMachineInstances = value;
            }
        }

        public int MaxPerUserInstances
        {
            get { return _GetBrokerApplicationCommand.MaxPerUserInstances; }
            set
            {
                _MaxPerUserInstances_set = true; _GetBrokerApplicationCommand.MaxPerUserInstances = value;
            }
        }

        public int MaxTotalInstances
        {
            get { return _GetBrokerApplicationCommand.MaxTotalInstances; }
            set
            {
                _MaxTotalInstances_set = true; _GetBrokerApplicationCommand.MaxTotalInstances = value;
            }
        }

        /// <summary>
        /// MetadataKey and Metadata have separate flags. Setting one does not set the other, so
        /// each is sent only when it was assigned on its own.
        /// </summary>
        public string MetadataKey
        {
            get { return _GetBrokerApplicationCommand.MetadataKey; }
            set
            {
                _MetadataKey_set = true; _GetBrokerApplicationCommand.MetadataKey = value;
            }
        }

        public string Metadata
        {
            get { return _GetBrokerApplicationCommand.Metadata; }
            set
            {
                _Metadata_set = true; _GetBrokerApplicationCommand.Metadata = value;
            }
        }

        public string PublishedName
        {
            get { return _GetBrokerApplicationCommand.PublishedName; }
            set
            {
                _PublishedName_set = true; _GetBrokerApplicationCommand.PublishedName = value;
            }
        }

        public bool SecureCmdLineArgumentsEnabled
        {
            get { return _GetBrokerApplicationCommand.SecureCmdLineArgumentsEnabled; }
            set
            {
                _SecureCmdLineArgumentsEnabled_set = true; _GetBrokerApplicationCommand.SecureCmdLineArgumentsEnabled = value;
            }
        }

        public bool ShortcutAddedToDesktop
        {
            get { return _GetBrokerApplicationCommand.ShortcutAddedToDesktop; }
            set
            {
                _ShortcutAddedToDesktop_set = true; _GetBrokerApplicationCommand.ShortcutAddedToDesktop = value;
            }
        }

        public bool ShortcutAddedToStartMenu
        {
            get { return _GetBrokerApplicationCommand.ShortcutAddedToStartMenu; }
            set
            {
                _ShortcutAddedToStartMenu_set = true; _GetBrokerApplicationCommand.ShortcutAddedToStartMenu = value;
            }
        }

        public string StartMenuFolder
        {
            get { return _GetBrokerApplicationCommand.StartMenuFolder; }
            set
            {
                _StartMenuFolder_set = true; _GetBrokerApplicationCommand.StartMenuFolder = value;
            }
        }

        public string Tag
        {
            get { return _GetBrokerApplicationCommand.Tag; }
            set
            {
                _Tag_set = true; _GetBrokerApplicationCommand.Tag = value;
            }
        }

        public bool UserFilterEnabled
        {
            get { return _GetBrokerApplicationCommand.UserFilterEnabled; }
            set
            {
                _UserFilterEnabled_set = true; _GetBrokerApplicationCommand.UserFilterEnabled = value;
            }
        }

        public Guid UUID
        {
            get { return _GetBrokerApplicationCommand.UUID; }
            set
            {
                _UUID_set = true; _GetBrokerApplicationCommand.UUID = value;
            }
        }

        public bool Visible
        {
            get { return _GetBrokerApplicationCommand.Visible; }
            set
            {
                _Visible_set = true; _GetBrokerApplicationCommand.Visible = value;
            }
        }

        public bool WaitForPrinterCreation
        {
            get { return _GetBrokerApplicationCommand.WaitForPrinterCreation; }
            set
            {
                _WaitForPrinterCreation_set = true; _GetBrokerApplicationCommand.WaitForPrinterCreation = value;
            }
        }

        public string WorkingDirectory
        {
            get { return _GetBrokerApplicationCommand.WorkingDirectory; }
            set
            {
                _WorkingDirectory_set = true; _GetBrokerApplicationCommand.WorkingDirectory = value;
            }
        }

        public int DesktopUid
        {
            get { return _GetBrokerApplicationCommand.DesktopUid; }
            set
            {
                _DesktopUid_set = true; _GetBrokerApplicationCommand.DesktopUid = value;
            }
        }

        public int ApplicationGroupUid
        {
            get { return _GetBrokerApplicationCommand.ApplicationGroupUid; }
            set
            {
                _ApplicationGroupUid_set = true; _GetBrokerApplicationCommand.ApplicationGroupUid = value;
            }
        }

        /// <summary>
        /// SessionUid is the only long-typed property here, and its value goes into the parameter
        /// list as a long.
        /// </summary>
        public long SessionUid
        {
            get { return _GetBrokerApplicationCommand.SessionUid; }
            set
            {
                _SessionUid_set = true; _GetBrokerApplicationCommand.SessionUid = value;
            }
        }

        public string UserSID
        {
            get { return _GetBrokerApplicationCommand.UserSID; }
            set
            {
                _UserSID_set = true; _GetBrokerApplicationCommand.UserSID = value;
            }
        }

        public int DesktopGroupUid
        {
            get { return _GetBrokerApplicationCommand.DesktopGroupUid; }
            set
            {
                _DesktopGroupUid_set = true; _GetBrokerApplicationCommand.DesktopGroupUid = value;
            }
        }

        public int MachineConfigurationUid
        {
            get { return _GetBrokerApplicationCommand.MachineConfigurationUid; }
            set
            {
                _MachineConfigurationUid_set = true; _GetBrokerApplicationCommand.MachineConfigurationUid = value;
            }
        }

        /// <summary>
        /// An array of strings. Assigning an empty array still raises the flag and sends "Property"
        /// with that empty array.
        /// </summary>
        public string[] Property
        {
            get { return _GetBrokerApplicationCommand.Property; }
            set
            {
                _Property_set = true; _GetBrokerApplicationCommand.Property = value;
            }
        }

        /// <summary>
        /// The flag, not the switch state, decides inclusion. Assigning a switch that is not
        /// present still adds "ReturnTotalRecordCount", carrying that not-present switch value.
        /// </summary>
        public SwitchParameter ReturnTotalRecordCount
        {
            get { return _GetBrokerApplicationCommand.ReturnTotalRecordCount; }
            set
            {
                _ReturnTotalRecordCount_set = true; _GetBrokerApplicationCommand.ReturnTotalRecordCount = value;
            }
        }

        /// <summary>
        /// MaxRecordCount, Skip and SortBy reach the command only when assigned. For example,
        /// MaxRecordCount = 50 and Skip = 100 produce two parameters carrying 50 and 100, and
        /// SortBy is omitted unless it was set too.
        /// </summary>
        public int MaxRecordCount
        {
            get { return _GetBrokerApplicationCommand.MaxRecordCount; }
            set
            {
                _MaxRecordCount_set = true; _GetBrokerApplicationCommand.MaxRecordCount = value;
            }
        }

        public int Skip
        {
            get { return _GetBrokerApplicationCommand.Skip; }
            set
            {
                _Skip_set = true; _GetBrokerApplicationCommand.Skip = value;
            }
        }

        public string SortBy
        {
            get { return _GetBrokerApplicationCommand.SortBy; }
            set
            {
                _SortBy_set = true; _GetBrokerApplicationCommand.SortBy = value;
            }
        }

        public string Filter
        {
            get { return _GetBrokerApplicationCommand.Filter; }
            set
            {
                _Filter_set = true; _GetBrokerApplicationCommand.Filter = value;
            }
        }

        /// <summary>
        /// AdminAddress and BearerToken are handled exactly like the other properties. They appear
        /// in the command only when assigned; otherwise the cmdlet runs with no value given for
        /// them.
        /// </summary>
        public string AdminAddress
        {
            get { return _GetBrokerApplicationCommand.AdminAddress; }
            set
            {
                _AdminAddress_set = true; _GetBrokerApplicationCommand.AdminAddress = value;
            }
        }

        public string BearerToken
        {
            get { return _GetBrokerApplicationCommand.BearerToken; }
            set
            {
                _BearerToken_set = true; _GetBrokerApplicationCommand.BearerToken = value;
            }
        }

        /// <summary>
        /// Converts the cmdlet's output into a Collection of T by delegating entirely to the
        /// ConvertToCollection extension. T is used nowhere else in the class; it is fixed when the
        /// wrapper is constructed and is not checked here against the objects in psObjects.
        /// </summary>
        public System.Collections.ObjectModel.Collection<T> ConvertResult(System.Collections.ObjectModel.Collection<System.Management.Automation.PSObject> psObjects)
        {
            return psObjects.ConvertToCollection<T>();
        }

        /// <summary>
        /// Builds the command object for the cmdlet with specified values set by user
        /// </summary>
        /// <returns>Command object for the cmdlet</returns>
        public Command Command
        {
            // Each read builds a fresh Command, so the property can be read more than once.
            // Because flags are sticky, repeated reads yield the same parameter names unless more
            // setters ran in between. Values are copied in at read time, so reassigning a property
            // afterwards changes the next Command but not one already returned.
            get
            {
                // The inner command object is not handed to PowerShell. The cmdlet is named by
                // string, and only the stored values are copied in as named parameters.
                Command c = new Command("Get-BrokerApplication");
                // Every block follows the same test: a parameter is added only when its flag is
                // true. Parameters are added in this fixed sequence, not in the order the setters
                // were called. Each name is added at most once per build, so assigning Uid twice
                // sends only the last value.
                if (_Uid_set)
                {
                    c.Parameters.Add("Uid", Uid);
                }

                // A property added to this class needs three pieces: a flag field, a setter that
                // raises it, and a block like this one. Without the block, the value is stored in
                // the inner object but never reaches the command.
                if (_Name_set)
                {
                    c.Parameters.Add("Name", Name);
                }

                if (_AdminFolderName_set)
                {
                    c.Parameters.Add("AdminFolderName", AdminFolderName);
                }

                if (_AdminFolderUid_set)
                {
                    c.Parameters.Add("AdminFolderUid", AdminFolderUid);
                }

                if (_AllAssociatedDesktopGroupUid_set)
                {
                    c.Parameters.Add("AllAssociatedDesktopGroupUid", AllAssociatedDesktopGroupUid);
                }

                // The Uid and UUID forms of an association are separate parameters with separate
                // flags. Setting both sends both, since nothing here makes them exclusive.
                if (_AllAssociatedDesktopGroupUUID_set)
                {
                    c.Parameters.Add("AllAssociatedDesktopGroupUUID", AllAssociatedDesktopGroupUUID);
                }

                if (_ApplicationName_set)
                {
                    c.Parameters.Add("ApplicationName", ApplicationName);
                }

                if (_ApplicationType_set)
                {
                    // The getter returns the SDK enum value, so the parameter holds that enum, not
                    // its text.
                    c.Parameters.Add("ApplicationType", ApplicationType);
                }

                if (_AssociatedApplicationGroupUid_set)
                {
                    c.Parameters.Add("AssociatedApplicationGroupUid", AssociatedApplicationGroupUid);
                }

                if (_AssociatedApplicationGroupUUID_set)
                {
                    c.Parameters.Add("AssociatedApplicationGroupUUID", AssociatedApplicationGroupUUID);
                }

                if (_AssociatedDesktopGroupPriority_set)
                {
                    c.Parameters.Add("AssociatedDesktopGroupPriority", AssociatedDesktopGroupPriority);
                }

                if (_AssociatedDesktopGroupUid_set)
                {
                    c.Parameters.Add("AssociatedDesktopGroupUid", AssociatedDesktopGroupUid);
                }

                if (_AssociatedDesktopGroupUUID_set)
                {
                    c.Parameters.Add("AssociatedDesktopGroupUUID", AssociatedDesktopGroupUUID);
                }

                if (_AssociatedUserFullName_set)
                {
                    c.Parameters.Add("AssociatedUserFullName", AssociatedUserFullName);
                }

                if (_AssociatedUserName_set)
                {
                    c.Parameters.Add("AssociatedUserName", AssociatedUserName);
                }

                if (_AssociatedUserSID_set)
                {
                    c.Parameters.Add("AssociatedUserSID", AssociatedUserSID);
                }

                if (_AssociatedUserUPN_set)
                {
                    c.Parameters.Add("AssociatedUserUPN", AssociatedUserUPN);
                }

                if (_BrowserName_set)
                {
                    c.Parameters.Add("BrowserName", BrowserName);
                }

                if (_ClientFolder_set)
                {
                    c.Parameters.Add("ClientFolder", ClientFolder);
                }

                if (_CommandLineArguments_set)
                {
                    c.Parameters.Add("CommandLineArguments", CommandLineArguments);
                }

                if (_CommandLineExecutable_set)
                {
                    c.Parameters.Add("CommandLineExecutable", CommandLineExecutable);
                }

                if (_CpuPriorityLevel_set)
                {
                    c.Parameters.Add("CpuPriorityLevel", CpuPriorityLevel);
                }

                if (_Description_set)
                {
                    c.Parameters.Add("Description", Description);
                }

                if (_Enabled_set)
                {
                    // This block is where a deliberately assigned false gets through; a plain
                    // truth test on Enabled would have dropped it.
                    c.Parameters.Add("Enabled", Enabled);
                }

                if (_HomeZoneName_set)
                {
                    c.Parameters.Add("HomeZoneName", HomeZoneName);
                }

                if (_HomeZoneOnly_set)
                {
                    c.Parameters.Add("HomeZoneOnly", HomeZoneOnly);
                }

                // A flag test, not a HasValue check, guards this block. An assigned null
                // HomeZoneUid is therefore still added, with null as its value.
                if (_HomeZoneUid_set)
                {
                    c.Parameters.Add("HomeZoneUid", HomeZoneUid);
                }

                if (_IconFromClient_set)
                {
                    c.Parameters.Add("IconFromClient", IconFromClient);
                }

                if (_IconUid_set)
                {
                    c.Parameters.Add("IconUid", IconUid);
                }

                if (_IgnoreUserHomeZone_set)
                {
                    c.Parameters.Add("IgnoreUserHomeZone", IgnoreUserHomeZone);
                }

                if (_LocalLaunchDisabled_set)
                {
                    c.Parameters.Add("LocalLaunchDisabled", LocalLaunchDisabled);
                }

                if (_MaxPerMachineInstances_set)
                {
                    // An assigned 0 passes the flag test and is sent as 0; only an unassigned
                    // limit is left out.
                    c.Parameters.Add("MaxPerMachineInstances", MaxPerMachineInstances);
                }

                if (_MaxPerUserInstances_set)
                {
                    c.Parameters.Add("MaxPerUserInstances", MaxPerUserInstances);
                }

                if (_MaxTotalInstances_set)
                {
                    c.Parameters.Add("MaxTotalInstances", MaxTotalInstances);
                }

                if (_MetadataKey_set)
                {
                    c.Parameters.Add("MetadataKey", MetadataKey);
                }

                if (_Metadata_set)
                {
                    c.Parameters.Add("Metadata", Metadata);
                }

                if (_PublishedName_set)
                {
                    c.Parameters.Add("PublishedName", PublishedName);
                }

                if (_SecureCmdLineArgumentsEnabled_set)
                {
                    c.Parameters.Add("SecureCmdLineArgumentsEnabled", SecureCmdLineArgumentsEnabled);
                }

                if (_ShortcutAddedToDesktop_set)
                {
                    c.Parameters.Add("ShortcutAddedToDesktop", ShortcutAddedToDesktop);
                }

                if (_ShortcutAddedToStartMenu_set)
                {
                    c.Parameters.Add("ShortcutAddedToStartMenu", ShortcutAddedToStartMenu);
                }

                if (_StartMenuFolder_set)
                {
                    c.Parameters.Add("StartMenuFolder", StartMenuFolder);
                }

                if (_Tag_set)
                {
                    c.Parameters.Add("Tag", Tag);
                }

                if (_UserFilterEnabled_set)
                {
                    c.Parameters.Add("UserFilterEnabled", UserFilterEnabled);
                }

                if (_UUID_set)
                {
                    c.Parameters.Add("UUID", UUID);
                }

                if (_Visible_set)
                {
                    c.Parameters.Add("Visible", Visible);
                }

                if (_WaitForPrinterCreation_set)
                {
                    c.Parameters.Add("WaitForPrinterCreation", WaitForPrinterCreation);
                }

                if (_WorkingDirectory_set)
                {
                    c.Parameters.Add("WorkingDirectory", WorkingDirectory);
                }

                if (_DesktopUid_set)
                {
                    c.Parameters.Add("DesktopUid", DesktopUid);
                }

                if (_ApplicationGroupUid_set)
                {
                    c.Parameters.Add("ApplicationGroupUid", ApplicationGroupUid);
                }

                if (_SessionUid_set)
                {
                    // The long value read from the inner command is added unchanged.
                    c.Parameters.Add("SessionUid", SessionUid);
                }

                if (_UserSID_set)
                {
                    c.Parameters.Add("UserSID", UserSID);
                }

                if (_DesktopGroupUid_set)
                {
                    c.Parameters.Add("DesktopGroupUid", DesktopGroupUid);
                }

                if (_MachineConfigurationUid_set)
                {
                    c.Parameters.Add("MachineConfigurationUid", MachineConfigurationUid);
                }

                if (_Property_set)
                {
                    // The string array from the getter is passed on as the parameter's value.
                    c.Parameters.Add("Property", Property);
                }

                if (_ReturnTotalRecordCount_set)
                {
                    // The value added is the SwitchParameter struct read from the inner command,
                    // not a bare bool.
                    c.Parameters.Add("ReturnTotalRecordCount", ReturnTotalRecordCount);
                }

                if (_MaxRecordCount_set)
                {
                    c.Parameters.Add("MaxRecordCount", MaxRecordCount);
                }

                if (_Skip_set)
                {
                    c.Parameters.Add("Skip", Skip);
                }

                if (_SortBy_set)
                {
                    c.Parameters.Add("SortBy", SortBy);
                }

                if (_Filter_set)
                {
                    // The filter string goes in unchanged. This class does not parse or check it,
                    // so any problem in it shows only when the command runs.
                    c.Parameters.Add("Filter", Filter);
                }

                if (_AdminAddress_set)
                {
                    c.Parameters.Add("AdminAddress", AdminAddress);
                }

                if (_BearerToken_set)
                {
                    // This is the last flag check. With no setters called at all, every test above
                    // fails and the command carries only its name.
                    c.Parameters.Add("BearerToken", BearerToken);
                }

                // Nothing in this getter runs the command; the code that reads Command decides how
                // and where it is executed.
                return c;
            }
        }
    }
}
