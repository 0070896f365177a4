// Stand-in for the cmdlets of the Citrix Broker PowerShell snap-in: the classes the 004 agent's
// command wrappers create, with every parameter those wrappers can set (as fields, to keep it short). They answer from the
// stand-in's site model (SiteModel), filtered by the parameters the agent passes (AdminAddress,
// Uid, Enabled, MachineName); the other parameters are accepted and ignored.
using System;
using System.Linq;
using System.Management.Automation;

namespace Citrix.Broker.Admin.SDK
{
    public abstract class WCFCmdletBase : PSCmdlet
    {
        [Parameter] public string AdminAddress { get; set; }
        [Parameter] public string BearerToken { get; set; }

        protected BrokerSiteData Site { get { return SiteModel.Get(AdminAddress); } }

        protected bool Bound(string parameter)
        {
            return MyInvocation.BoundParameters.ContainsKey(parameter);
        }
    }

    public abstract class AdvancedGetCmdletBase : WCFCmdletBase
    {
        [Parameter] public string[] Property { get; set; }
    }

    public abstract class AdvancedGetGroupCmdletBase : AdvancedGetCmdletBase
    {
        [Parameter] public string Filter { get; set; }
        /// <summary>
        /// MaxRecordCount and Skip never limit the output here: every matching record is written.
        /// The snap-in returns at most 250 records unless MaxRecordCount says otherwise.
        /// </summary>
        [Parameter] public int MaxRecordCount { get; set; }
        [Parameter] public SwitchParameter ReturnTotalRecordCount { get; set; }
        [Parameter] public int Skip { get; set; }
        [Parameter] public string SortBy { get; set; }
    }

    [Cmdlet(VerbsCommon.Get, "BrokerAccessPolicyRule")]
    public class GetBrokerAccessPolicyRuleCommand : AdvancedGetGroupCmdletBase
    {
        [Parameter] public int Uid, DesktopGroupUid;
        [Parameter] public string Name, Description, DesktopGroupName, ExcludedClientName,
            ExcludedSmartAccessTag, IncludedClientName, IncludedSmartAccessTag, Metadata;
        [Parameter] public AllowedConnection AllowedConnections;
        [Parameter] public AllowedUser AllowedUsers;
        [Parameter] public bool Enabled, ExcludedClientIPFilterEnabled, ExcludedClientNameFilterEnabled,
            ExcludedSmartAccessFilterEnabled, ExcludedUserFilterEnabled, IncludedClientIPFilterEnabled,
            IncludedClientNameFilterEnabled, IncludedSmartAccessFilterEnabled, IncludedUserFilterEnabled;
        [Parameter] public User ExcludedUser, IncludedUser;

        protected override void ProcessRecord()
        {
            // Only -Enabled narrows the rules. -DesktopGroupUid, -Name and the other filters,
            // which the snap-in applies, let every rule through.
            WriteObject(Site.AccessPolicyRules.Where(r => !Bound("Enabled") || r.Enabled == Enabled), true);
        }
    }

    [Cmdlet(VerbsCommon.Get, "BrokerApplication")]
    public class GetBrokerApplicationCommand : AdvancedGetGroupCmdletBase
    {
        [Parameter] public int Uid, AdminFolderUid, AllAssociatedDesktopGroupUid,
            AssociatedApplicationGroupUid, AssociatedDesktopGroupPriority, AssociatedDesktopGroupUid,
            MaxPerMachineInstances, MaxPerUserInstances, MaxTotalInstances, DesktopUid, ApplicationGroupUid,
            DesktopGroupUid, MachineConfigurationUid;
        [Parameter] public string Name, AdminFolderName, ApplicationName, AssociatedUserFullName,
            AssociatedUserName, AssociatedUserSID, AssociatedUserUPN, BrowserName, ClientFolder,
            CommandLineArguments, CommandLineExecutable, Description, HomeZoneName, MetadataKey, Metadata,
            PublishedName, StartMenuFolder, Tag, WorkingDirectory, UserSID;
        [Parameter] public Guid AllAssociatedDesktopGroupUUID, AssociatedApplicationGroupUUID,
            AssociatedDesktopGroupUUID, UUID;
        [Parameter] public ApplicationType ApplicationType;
        [Parameter] public CpuPriorityLevel CpuPriorityLevel;
        [Parameter] public bool Enabled, HomeZoneOnly, IconFromClient, IgnoreUserHomeZone,
            LocalLaunchDisabled, SecureCmdLineArgumentsEnabled, ShortcutAddedToDesktop,
            ShortcutAddedToStartMenu, UserFilterEnabled, Visible, WaitForPrinterCreation;
        [Parameter] public Guid? HomeZoneUid;
        [Parameter] public int? IconUid;
        [Parameter] public long SessionUid;

        protected override void ProcessRecord()
        {
            // No filter is applied, not even -Enabled or -Uid: every application of the site is
            // written, whereas the snap-in returns only those matching the given parameters.
            WriteObject(Site.Applications, true);
        }
    }

    [Cmdlet(VerbsCommon.Get, "BrokerApplicationGroup")]
    public class GetBrokerApplicationGroupCommand : AdvancedGetGroupCmdletBase
    {
        [Parameter] public int Uid, AssociatedDesktopGroupPriority, AssociatedDesktopGroupUid,
            TotalApplications, TotalMachines, TotalMachinesWithTagRestriction, ApplicationUid,
            DesktopGroupUid, TagUid;
        [Parameter] public string Name, AssociatedUserFullName, AssociatedUserName, AssociatedUserSID,
            AssociatedUserUPN, Description, Metadata, RestrictToTag, ScopeName, Tag, UserSID;
        [Parameter] public Guid AssociatedDesktopGroupUUID, ScopeId, UUID;
        [Parameter] public bool Enabled, SessionSharingEnabled, SingleAppPerSession, UserFilterEnabled;
        [Parameter] public Guid? TenantId;

        protected override void ProcessRecord()
        {
            // Only -Enabled is applied; -Uid, -Name and the rest are ignored, unlike in the
            // snap-in.
            WriteObject(Site.ApplicationGroups.Where(g => !Bound("Enabled") || g.Enabled == Enabled), true);
        }
    }

    [Cmdlet(VerbsCommon.Get, "BrokerDesktop")]
    public class GetBrokerDesktopCommand : AdvancedGetGroupCmdletBase
    {
        [Parameter] public int Uid, CatalogUid, DesktopGroupUid, MachineUid, ApplicationUid;
        [Parameter] public string MachineName, AgentVersion, ApplicationInUse, AssignedClientName,
            AssignedIPAddress, AssociatedUserFullName, AssociatedUserName, AssociatedUserUPN, CatalogName,
            ClientAddress, ClientName, ClientVersion, ConnectedViaHostName, ConnectedViaIP,
            ControllerDNSName, Description, DesktopCondition, DesktopGroupName, DeviceId, DNSName,
            HardwareId, HostedMachineId, HostedMachineName, HostingServerName, HypervisorConnectionName,
            IPAddress, LastConnectionUser, LastErrorReason, LaunchedViaHostName, LaunchedViaIP, OSType,
            OSVersion, Protocol, PublishedApplication, PublishedName, SessionUserName, SessionUserSID, SID,
            SmartAccessTag, Tag;
        [Parameter] public bool? AutonomouslyBrokered, ImageOutOfDate, SecureIcaActive, SecureIcaRequired,
            SessionHidden;
        [Parameter] public ColorDepth? ColorDepth;
        [Parameter] public DeliveryType DeliveryType;
        [Parameter] public DesktopKind DesktopKind;
        [Parameter] public FunctionalLevel? FunctionalLevel;
        [Parameter] public int? HypervisorConnectionUid, IconUid, SessionId;
        [Parameter] public bool InMaintenanceMode, IsAssigned, IsPhysical, PowerActionPending,
            WillShutdownAfterUse;
        [Parameter] public ConnectionFailureReason LastConnectionFailure;
        [Parameter] public DateTime? LastConnectionTime, LastDeregistrationTime, LastErrorTime,
            LastHostingUpdateTime, SessionStateChangeTime, StartTime;
        [Parameter] public DeregistrationReason? LastDeregistrationReason;
        [Parameter] public MachineInternalState MachineInternalState;
        [Parameter] public PersistUserChanges PersistUserChanges;
        [Parameter] public PowerState PowerState;
        [Parameter] public ProvisioningType ProvisioningType;
        [Parameter] public PvdStage PvdStage;
        [Parameter] public RegistrationState RegistrationState;
        [Parameter] public new SessionState? SessionState;
        [Parameter] public long? SessionUid;
        [Parameter] public DesktopSummaryState SummaryState;

        /// <summary>
        /// Every desktop of the site is written regardless of -Uid, -MachineName or
        /// -DesktopGroupUid, which the snap-in uses to narrow the result. Each Desktop carries only
        /// machine, group, delivery and power fields.
        /// </summary>
        protected override void ProcessRecord()
        {
            // A desktop is the delivery-group view of a machine.
            WriteObject(Site.Machines.Where(m => m.DesktopGroupUid != 0).Select(m => new Desktop
            {
                MachineUid = m.Uid, MachineName = m.MachineName, DesktopGroupUid = m.DesktopGroupUid, DesktopGroupName = m.DesktopGroupName,
                DeliveryType = m.DeliveryType, PowerState = m.PowerState, MachineInternalState = m.MachineInternalState,
            }), true);
        }
    }

    [Cmdlet(VerbsCommon.Get, "BrokerDesktopGroup")]
    public class GetBrokerDesktopGroupCommand : AdvancedGetGroupCmdletBase
    {
        [Parameter] public int Uid, OffPeakBufferSizePercent, OffPeakDisconnectTimeout,
            OffPeakExtendedDisconnectTimeout, OffPeakLogOffTimeout, PeakBufferSizePercent,
            PeakDisconnectTimeout, PeakExtendedDisconnectTimeout, PeakLogOffTimeout, TotalApplicationGroups,
            TotalApplications, ApplicationGroupUid, ApplicationUid, TagUid, PowerTimeSchemeUid,
            MachineConfigurationUid, RemotePCCatalogUid;
        [Parameter] public string Name, Description, Metadata, ProductCode, PublishedName, ScopeName, Tag,
            TimeZone;
        [Parameter] public Guid AppDisk, ScopeId, UUID;
        [Parameter] public bool AutomaticPowerOnForAssigned, AutomaticPowerOnForAssignedDuringPeak, Enabled,
            InMaintenanceMode, IsRemotePC, ReuseMachinesWithoutShutdownInOutage, SecureIcaRequired,
            ShutdownDesktopsAfterUse, TurnOnAddedMachine;
        [Parameter] public ColorDepth ColorDepth;
        [Parameter] public DeliveryType DeliveryType;
        [Parameter] public DesktopKind DesktopKind;
        [Parameter] public LicenseModel? LicenseModel;
        [Parameter] public FunctionalLevel MinimumFunctionalLevel;
        [Parameter] public SessionChangeHostingAction OffPeakDisconnectAction,
            OffPeakExtendedDisconnectAction, OffPeakLogOffAction, PeakDisconnectAction,
            PeakExtendedDisconnectAction, PeakLogOffAction;
        [Parameter] public SessionSupport SessionSupport;
        [Parameter] public TimeSpan SettlementPeriodBeforeAutoShutdown, SettlementPeriodBeforeUse;
        [Parameter] public Guid? TenantId;

        protected override void ProcessRecord()
        {
            // Only -Enabled is applied here; the snap-in also narrows by -Uid, -Name and the other
            // given parameters.
            WriteObject(Site.DesktopGroups.Where(g => !Bound("Enabled") || g.Enabled == Enabled), true);
        }
    }

    [Cmdlet(VerbsCommon.Get, "BrokerMachine")]
    public class GetBrokerMachineCommand : AdvancedGetGroupCmdletBase
    {
        [Parameter] public int Uid, CatalogUid, SessionCount, SessionsEstablished, SessionsPending;
        [Parameter] public string MachineName, AgentVersion, ApplicationInUse, AssignedClientName,
            AssignedIPAddress, AssignedUserSID, AssociatedUserFullName, AssociatedUserName,
            AssociatedUserSID, AssociatedUserUPN, BrowserName, CatalogName, ControllerDNSName, Description,
            DesktopCondition, DesktopGroupName, DNSName, HostedMachineId, HostedMachineName,
            HostingServerName, HypervisorConnectionName, IPAddress, LastConnectionUser, LastErrorReason,
            LastPvdErrorReason, Metadata, OSType, OSVersion, PublishedApplication, PublishedName,
            SessionClientAddress, SessionClientName, SessionClientVersion, SessionConnectedViaHostName,
            SessionConnectedViaIP, SessionDeviceId, SessionHardwareId, SessionLaunchedViaHostName,
            SessionLaunchedViaIP, SessionProtocol, SessionSmartAccessTag, SessionUserName, SessionUserSID,
            SID, Tag, ZoneName;
        [Parameter] public AllocationType AllocationType;
        [Parameter] public Guid? AssociatedTenantId, DesktopGroupUUID, HypHypervisorConnectionUid, SessionKey;
        [Parameter] public Guid CatalogUUID, UUID, ZoneUid;
        [Parameter] public ColorDepth? ColorDepth;
        [Parameter] public DeliveryType? DeliveryType;
        [Parameter] public int? DesktopGroupUid, DesktopUid, HypervisorConnectionUid, IconUid, LoadIndex,
            PvdPercentDone;
        [Parameter] public DesktopKind? DesktopKind;
        [Parameter] public MachineFaultState FaultState;
        [Parameter] public FunctionalLevel? FunctionalLevel;
        [Parameter] public bool? ImageOutOfDate, SecureIcaRequired, SessionAutonomouslyBrokered,
            SessionHidden, SessionSecureIcaActive;
        [Parameter] public bool InMaintenanceMode, IsAssigned, IsPhysical, IsReserved, PowerActionPending,
            WillShutdownAfterUse;
        [Parameter] public ConnectionFailureReason LastConnectionFailure;
        [Parameter] public DateTime? LastConnectionTime, LastDeregistrationTime, LastErrorTime,
            LastHostingUpdateTime, LastPvdErrorTime, PvdEstimatedCompletionTime, PvdUpdateStartTime,
            SessionStartTime, SessionStateChangeTime;
        [Parameter] public DeregistrationReason? LastDeregistrationReason;
        [Parameter] public MachineInternalState MachineInternalState;
        [Parameter] public PersistUserChanges PersistUserChanges;
        [Parameter] public PowerState PowerState;
        [Parameter] public ProvisioningType ProvisioningType;
        [Parameter] public PvdStage PvdStage;
        [Parameter] public RegistrationState RegistrationState;
        [Parameter] public ScheduledReboot ScheduledReboot;
        [Parameter] public new SessionState? SessionState;
        [Parameter] public SessionSupport SessionSupport;
        [Parameter] public SessionType? SessionType;
        [Parameter] public long? SessionUid;
        [Parameter] public DesktopSummaryState SummaryState;
        [Parameter] public string[] SupportedPowerActions;
        [Parameter] public VMToolsState VMToolsState;
        [Parameter] public WindowsConnectionSetting? WindowsConnectionSetting;

        protected override void ProcessRecord()
        {
            // Only -Uid narrows the machines. -MachineName, which the snap-in matches with
            // wildcards, and -DesktopGroupUid are ignored.
            WriteObject(Site.Machines.Where(m => !Bound("Uid") || m.Uid == Uid), true);
        }
    }

    [Cmdlet(VerbsCommon.Get, "BrokerSite")]
    public class GetBrokerSiteCommand : WCFCmdletBase
    {
        [Parameter] public bool ReuseMachinesWithoutShutdownInOutageAllowed;

        protected override void ProcessRecord()
        {
            WriteObject(Site.Site);
        }
    }

    [Cmdlet(VerbsCommon.Get, "BrokerUser")]
    public class GetBrokerUserCommand : AdvancedGetGroupCmdletBase
    {
        [Parameter] public string SID, Name, DirectoryContext, FullName, HomeZoneName, IdentityClaims,
            PrimaryClaim, UPN;
        [Parameter] public Guid? HomeZoneUid;
        [Parameter] public int ApplicationGroupUid, ApplicationUid, SessionLingerDesktopGroupUid,
            SessionPreLaunchDesktopGroupUid, MachineUid, PrivateDesktopUid;

        protected override void ProcessRecord()
        {
            // Every user is written; -SID, -Name and the other filters the snap-in honours are
            // ignored.
            WriteObject(Site.Users, true);
        }
    }

    [Cmdlet(VerbsCommon.New, "BrokerHostingPowerAction")]
    public class NewBrokerHostingPowerActionCommand : WCFCmdletBase
    {
        [Parameter] public PowerManagementAction Action;
        [Parameter] public int ActualPriority;
        [Parameter] public string MachineName;
        [Parameter] public Guid? LoggingId;

        protected override void ProcessRecord()
        {
            // Action is never read, so any value turns the machine on, and nothing is written
            // back, whereas the snap-in queues the action and returns a record of it.
            Machine machine = Site.Machines.First(m => string.Equals(m.MachineName, MachineName, StringComparison.OrdinalIgnoreCase));
            // The stand-in's hypervisor starts the machine at once.
            machine.PowerState = PowerState.On;
            machine.MachineInternalState = MachineInternalState.Available;
        }
    }
}
