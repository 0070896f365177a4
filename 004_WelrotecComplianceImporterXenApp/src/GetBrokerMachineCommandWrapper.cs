using System;
using System.Collections.ObjectModel;
using System.Management.Automation.Runspaces;
namespace Welrotec.Compliance.Importer.XenAppAgent
{
    /// <summary>
    /// Query wrapper for the Get-BrokerMachine cmdlet. Each property stores its value on an inner
    /// SDK command object and also records that it was assigned. The Command property then emits a
    /// parameter only for the assigned properties, so an unassigned option never reaches the
    /// cmdlet, even when its type has a default value such as 0, false or an empty Guid. T is the
    /// result type that ConvertResult produces from the returned PowerShell objects.
    /// </summary>
    public class GetBrokerMachineCommandWrapper<T> : ICommandWrapper<T>
    {
        /// <summary>
        /// Acts as the storage for every option value. The getters read it back, and Command copies
        /// from it. The wrapper never runs it as a cmdlet itself. It is created once in the
        /// constructor and never replaced, so each property keeps its value for the wrapper's
        /// lifetime.
        /// </summary>
        private Citrix.Broker.Admin.SDK.GetBrokerMachineCommand _GetBrokerMachineCommand;
		/// <summary>
		/// One flag per option, set by that option's setter and tested in Command. The flags are
		/// never cleared. Once an option has been assigned, it is sent on every later read of
		/// Command, even if it was assigned back to its default. The only way to drop an option is
		/// to use a new wrapper instance.
		/// </summary>
		private bool _Uid_set;
		private bool _MachineName_set;
		private bool _AgentVersion_set;
		private bool _AllocationType_set;
		private bool _ApplicationInUse_set;
		private bool _AssignedClientName_set;
		private bool _AssignedIPAddress_set;
		private bool _AssignedUserSID_set;
		private bool _AssociatedTenantId_set;
		private bool _AssociatedUserFullName_set;
		private bool _AssociatedUserName_set;
		private bool _AssociatedUserSID_set;
		private bool _AssociatedUserUPN_set;
		private bool _BrowserName_set;
		private bool _CatalogName_set;
		private bool _CatalogUid_set;
		private bool _CatalogUUID_set;
		private bool _ColorDepth_set;
		private bool _ControllerDNSName_set;
		private bool _DeliveryType_set;
		private bool _Description_set;
		private bool _DesktopCondition_set;
		private bool _DesktopGroupName_set;
		private bool _DesktopGroupUid_set;
		private bool _DesktopGroupUUID_set;
		private bool _DesktopKind_set;
		private bool _DesktopUid_set;
		private bool _DNSName_set;
		private bool _FaultState_set;
		private bool _FunctionalLevel_set;
		private bool _HostedMachineId_set;
		private bool _HostedMachineName_set;
		private bool _HostingServerName_set;
		private bool _HypervisorConnectionName_set;
		private bool _HypervisorConnectionUid_set;
		private bool _HypHypervisorConnectionUid_set;
		private bool _IconUid_set;
		private bool _ImageOutOfDate_set;
		private bool _InMaintenanceMode_set;
		private bool _IPAddress_set;
		private bool _IsAssigned_set;
		private bool _IsPhysical_set;
		private bool _IsReserved_set;
		private bool _LastConnectionFailure_set;
		private bool _LastConnectionTime_set;
		private bool _LastConnectionUser_set;
		private bool _LastDeregistrationReason_set;
		private bool _LastDeregistrationTime_set;
		private bool _LastErrorReason_set;
		private bool _LastErrorTime_set;
		private bool _LastHostingUpdateTime_set;
		private bool _LastPvdErrorReason_set;
		private bool _LastPvdErrorTime_set;
		private bool _LoadIndex_set;
		private bool _MachineInternalState_set;
		private bool _Metadata_set;
		private bool _OSType_set;
		private bool _OSVersion_set;
		private bool _PersistUserChanges_set;
		private bool _PowerActionPending_set;
		private bool _PowerState_set;
		private bool _ProvisioningType_set;
		private bool _PublishedApplication_set;
		private bool _PublishedName_set;
		private bool _PvdEstimatedCompletionTime_set;
		private bool _PvdPercentDone_set;
		private bool _PvdStage_set;
		private bool _PvdUpdateStartTime_set;
		private bool _RegistrationState_set;
		private bool _ScheduledReboot_set;
		private bool _SecureIcaRequired_set;
		private bool _SessionAutonomouslyBrokered_set;
		private bool _SessionClientAddress_set;
		private bool _SessionClientName_set;
		private bool _SessionClientVersion_set;
		private bool _SessionConnectedViaHostName_set;
		private bool _SessionConnectedViaIP_set;
		private bool _SessionCount_set;
		private bool _SessionDeviceId_set;
		private bool _SessionHardwareId_set;
		private bool _SessionHidden_set;
		private bool _SessionKey_set;
		private bool _SessionLaunchedViaHostName_set;
		private bool _SessionLaunchedViaIP_set;
		private bool _SessionProtocol_set;
		private bool _SessionSecureIcaActive_set;
		private bool _SessionsEstablished_set;
		private bool _SessionSmartAccessTag_set;
		private bool _SessionsPending_set;
		private bool _SessionStartTime_set;
		private bool _SessionState_set;
		private bool _SessionStateChangeTime_set;
		private bool _SessionSupport_set;
		private bool _SessionType_set;
		private bool _SessionUid_set;
		private bool _SessionUserName_set;
		private bool _SessionUserSID_set;
		private bool _SID_set;
		private bool _SummaryState_set;
		private bool _SupportedPowerActions_set;
		private bool _Tag_set;
		private bool _UUID_set;
		private bool _VMToolsState_set;
		private bool _WillShutdownAfterUse_set;
		private bool _WindowsConnectionSetting_set;
		private bool _ZoneName_set;
		private bool _ZoneUid_set;
		/// <summary>
		/// The flags from here down cover output shaping, paging and connection options rather than
		/// machine filters. They follow the same rule: an option is sent only once it has been
		/// assigned.
		/// </summary>
		private bool _Property_set;
		private bool _ReturnTotalRecordCount_set;
		private bool _MaxRecordCount_set;
		private bool _Skip_set;
		private bool _SortBy_set;
		private bool _Filter_set;
		private bool _AdminAddress_set;
		private bool _BearerToken_set;


        /// <summary>
        /// Constructor of the Machine wrapper.
        /// </summary>
        public GetBrokerMachineCommandWrapper()
        {
            // Must run before any property is touched, because every getter and setter
            // dereferences this object without a null check.
            _GetBrokerMachineCommand = new Citrix.Broker.Admin.SDK.GetBrokerMachineCommand();
        }

		/// <summary>
		/// UID of the machine
		/// </summary>
		public  int Uid
		{ 
			// Returns the stored value whether or not it was assigned. An unassigned int reads as
			// 0 here, but Command does not send it, so reading 0 does not mean a Uid filter of 0
			// is in effect.
			get
			{
				return _GetBrokerMachineCommand.Uid;
				
			}
			set
			{
				// The flag is what separates an explicit Uid of 0 from an untouched one. Without
				// it, a value-typed option like this one could not be left out of the command.
				_Uid_set=true;
				_GetBrokerMachineCommand.Uid = value;
				
			}
		}

		/// <summary>
		/// Name of the machine. Typically in the form Domain\Machine.
		/// </summary>
		public  string MachineName
		{ 
			get
			{
				return _GetBrokerMachineCommand.MachineName;
				
			}
			set
			{
				_MachineName_set=true;
				_GetBrokerMachineCommand.MachineName = value;
				
			}
		}

		/// <summary>
		/// The version of VDA installed on the machine.
		/// </summary>
		public  string AgentVersion
		{ 
			get
			{
				return _GetBrokerMachineCommand.AgentVersion;
				
			}
			set
			{
				_AgentVersion_set=true;
				_GetBrokerMachineCommand.AgentVersion = value;
				
			}
		}

		/// <summary>
		/// The methods for allocating a machine to a user. See AllocationType for more details.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.AllocationType AllocationType
		{ 
			get
			{
				return _GetBrokerMachineCommand.AllocationType;
				
			}
			set
			{
				_AllocationType_set=true;
				_GetBrokerMachineCommand.AllocationType = value;
				
			}
		}

		/// <summary>
		/// A wildcard to search for the name of an application currently running on the machine.
		/// </summary>
		public  string ApplicationInUse
		{ 
			get
			{
				return _GetBrokerMachineCommand.ApplicationInUse;
				
			}
			set
			{
				_ApplicationInUse_set=true;
				_GetBrokerMachineCommand.ApplicationInUse = value;
				
			}
		}

		/// <summary>
		/// The name of the client device currently connected to a session on the machine.
		/// </summary>
		public  string AssignedClientName
		{ 
			get
			{
				return _GetBrokerMachineCommand.AssignedClientName;
				
			}
			set
			{
				_AssignedClientName_set=true;
				_GetBrokerMachineCommand.AssignedClientName = value;
				
			}
		}

		/// <summary>
		/// The IP address of the client device currently connected to a session on the machine.
		/// </summary>
		public  string AssignedIPAddress
		{ 
			get
			{
				return _GetBrokerMachineCommand.AssignedIPAddress;
				
			}
			set
			{
				_AssignedIPAddress_set=true;
				_GetBrokerMachineCommand.AssignedIPAddress = value;
				
			}
		}

		/// <summary>
		/// The Security Identifier (SID) of the user assigned to the machine.
		/// </summary>
		public  string AssignedUserSID
		{ 
			get
			{
				return _GetBrokerMachineCommand.AssignedUserSID;
				
			}
			set
			{
				_AssignedUserSID_set=true;
				_GetBrokerMachineCommand.AssignedUserSID = value;
				
			}
		}

		/// <summary>
		/// UUID of the Tenant associated with the AssociatedUser
		/// </summary>
		public  Guid? AssociatedTenantId
		{ 
			get
			{
				return _GetBrokerMachineCommand.AssociatedTenantId;
				
			}
			set
			{
				// Nullable option. Assigning null still sets the flag, so the parameter is added
				// with a null value rather than being omitted.
				_AssociatedTenantId_set=true;
				_GetBrokerMachineCommand.AssociatedTenantId = value;
				
			}
		}

		/// <summary>
		/// The name of the AssociatedUser
		/// </summary>
		public  string AssociatedUserFullName
		{ 
			get
			{
				return _GetBrokerMachineCommand.AssociatedUserFullName;
				
			}
			set
			{
				_AssociatedUserFullName_set=true;
				_GetBrokerMachineCommand.AssociatedUserFullName = value;
				
			}
		}

		/// <summary>
		/// The User Name associated with the AssociatedUserMachine
		/// </summary>
		public  string AssociatedUserName
		{ 
			get
			{
				return _GetBrokerMachineCommand.AssociatedUserName;
				
			}
			set
			{
				_AssociatedUserName_set=true;
				_GetBrokerMachineCommand.AssociatedUserName = value;
				
			}
		}

		/// <summary>
		/// The Security Identifier (SID) of the AssociatedUser
		/// </summary>
		public  string AssociatedUserSID
		{ 
			get
			{
				return _GetBrokerMachineCommand.AssociatedUserSID;
				
			}
			set
			{
				_AssociatedUserSID_set=true;
				_GetBrokerMachineCommand.AssociatedUserSID = value;
				
			}
		}

		/// <summary>
		/// The UPN of the AssociatedUser
		/// </summary>
		public  string AssociatedUserUPN
		{ 
			get
			{
				return _GetBrokerMachineCommand.AssociatedUserUPN;
				
			}
			set
			{
				_AssociatedUserUPN_set=true;
				_GetBrokerMachineCommand.AssociatedUserUPN = value;
				
			}
		}

		/// <summary>
		/// A wildcard to search for the name of a browser running on the machine.
		/// </summary>
		public  string BrowserName
		{ 
			get
			{
				return _GetBrokerMachineCommand.BrowserName;
				
			}
			set
			{
				_BrowserName_set=true;
				_GetBrokerMachineCommand.BrowserName = value;
				
			}
		}

		/// <summary>
		/// Name of catalog of which this machine is a member.
		/// </summary>
		public  string CatalogName
		{ 
			get
			{
				return _GetBrokerMachineCommand.CatalogName;
				
			}
			set
			{
				_CatalogName_set=true;
				_GetBrokerMachineCommand.CatalogName = value;
				
			}
		}

		/// <summary>
		/// UID of catalog of which this machine is a member.
		/// </summary>
		public  int CatalogUid
		{ 
			get
			{
				return _GetBrokerMachineCommand.CatalogUid;
				
			}
			set
			{
				// CatalogUid is a non-nullable int, so 0 is a legal assignment. It is sent as a
				// filter only because the flag is set.
				_CatalogUid_set=true;
				_GetBrokerMachineCommand.CatalogUid = value;
				
			}
		}

		/// <summary>
		/// UUID of catalog of which this machine is a member.
		/// </summary>
		public  Guid CatalogUUID
		{ 
			get
			{
				return _GetBrokerMachineCommand.CatalogUUID;
				
			}
			set
			{
				// CatalogUUID is a non-nullable Guid. Assigning Guid.Empty still sets the flag and
				// sends that value.
				_CatalogUUID_set=true;
				_GetBrokerMachineCommand.CatalogUUID = value;
				
			}
		}

		/// <summary>
		/// The color depth of the machine session, expressed in number of bits per pixel. See ColorDepth for possible values.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.ColorDepth? ColorDepth
		{ 
			get
			{
				return _GetBrokerMachineCommand.ColorDepth;
				
			}
			set
			{
				_ColorDepth_set=true;
				_GetBrokerMachineCommand.ColorDepth = value;
				
			}
		}

		/// <summary>
		/// The DNS name of the Controller the machine is registered with.
		/// </summary>
		public  string ControllerDNSName
		{ 
			get
			{
				return _GetBrokerMachineCommand.ControllerDNSName;
				
			}
			set
			{
				_ControllerDNSName_set=true;
				_GetBrokerMachineCommand.ControllerDNSName = value;
				
			}
		}

		/// <summary>
		/// The delivery type of this desktop. See DeliveryType for more details.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.DeliveryType? DeliveryType
		{ 
			get
			{
				return _GetBrokerMachineCommand.DeliveryType;
				
			}
			set
			{
				_DeliveryType_set=true;
				_GetBrokerMachineCommand.DeliveryType = value;
				
			}
		}

		/// <summary>
		/// The machine description.
		/// </summary>
		public  string Description
		{ 
			get
			{
				return _GetBrokerMachineCommand.Description;
				
			}
			set
			{
				_Description_set=true;
				_GetBrokerMachineCommand.Description = value;
				
			}
		}

		/// <summary>
		/// If the machine is associated with a desktop, then matches the desktop condition to search for.
		/// </summary>
		public  string DesktopCondition
		{ 
			get
			{
				return _GetBrokerMachineCommand.DesktopCondition;
				
			}
			set
			{
				_DesktopCondition_set=true;
				_GetBrokerMachineCommand.DesktopCondition = value;
				
			}
		}

		/// <summary>
		/// Name of the desktop group to which the desktop is allocated.
		/// </summary>
		public  string DesktopGroupName
		{ 
			get
			{
				return _GetBrokerMachineCommand.DesktopGroupName;
				
			}
			set
			{
				_DesktopGroupName_set=true;
				_GetBrokerMachineCommand.DesktopGroupName = value;
				
			}
		}

		/// <summary>
		/// UID of the desktop group to which the desktop is allocated.
		/// </summary>
		public  int? DesktopGroupUid
		{ 
			get
			{
				return _GetBrokerMachineCommand.DesktopGroupUid;
				
			}
			set
			{
				_DesktopGroupUid_set=true;
				_GetBrokerMachineCommand.DesktopGroupUid = value;
				
			}
		}

		/// <summary>
		/// UUID of the desktop group to which the desktop is allocated.
		/// </summary>
		public  Guid? DesktopGroupUUID
		{ 
			get
			{
				return _GetBrokerMachineCommand.DesktopGroupUUID;
				
			}
			set
			{
				_DesktopGroupUUID_set=true;
				_GetBrokerMachineCommand.DesktopGroupUUID = value;
				
			}
		}

		/// <summary>
		/// Type of the DeliveryGroup for machine. See DesktopKind for more details.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.DesktopKind? DesktopKind
		{ 
			get
			{
				return _GetBrokerMachineCommand.DesktopKind;
				
			}
			set
			{
				_DesktopKind_set=true;
				_GetBrokerMachineCommand.DesktopKind = value;
				
			}
		}

		/// <summary>
		/// UID of the desktop to which the machine belongs.
		/// </summary>
		public  int? DesktopUid
		{ 
			get
			{
				return _GetBrokerMachineCommand.DesktopUid;
				
			}
			set
			{
				_DesktopUid_set=true;
				_GetBrokerMachineCommand.DesktopUid = value;
				
			}
		}

		/// <summary>
		/// The Domain Name System (DNS) name of the computer hosting the machine. This may be a physical computer or a virtual one. Typically in the form machine.domain.
		/// </summary>
		public  string DNSName
		{ 
			get
			{
				return _GetBrokerMachineCommand.DNSName;
				
			}
			set
			{
				_DNSName_set=true;
				_GetBrokerMachineCommand.DNSName = value;
				
			}
		}

		/// <summary>
		/// The fault state of the machine. See MachineFaultState for details.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.MachineFaultState FaultState
		{ 
			get
			{
				return _GetBrokerMachineCommand.FaultState;
				
			}
			set
			{
				_FaultState_set=true;
				_GetBrokerMachineCommand.FaultState = value;
				
			}
		}

		/// <summary>
		/// The Minimum functional level of the machines desktop group.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.FunctionalLevel? FunctionalLevel
		{ 
			get
			{
				return _GetBrokerMachineCommand.FunctionalLevel;
				
			}
			set
			{
				_FunctionalLevel_set=true;
				_GetBrokerMachineCommand.FunctionalLevel = value;
				
			}
		}

		/// <summary>
		/// The id of the machine as known by the hosting infrastructure
		/// </summary>
		public  string HostedMachineId
		{ 
			get
			{
				return _GetBrokerMachineCommand.HostedMachineId;
				
			}
			set
			{
				_HostedMachineId_set=true;
				_GetBrokerMachineCommand.HostedMachineId = value;
				
			}
		}

		/// <summary>
		/// The name of the machine as known by the hosting infrastructure
		/// </summary>
		public  string HostedMachineName
		{ 
			get
			{
				return _GetBrokerMachineCommand.HostedMachineName;
				
			}
			set
			{
				_HostedMachineName_set=true;
				_GetBrokerMachineCommand.HostedMachineName = value;
				
			}
		}

		/// <summary>
		/// The  hosting server name.
		/// </summary>
		public  string HostingServerName
		{ 
			get
			{
				return _GetBrokerMachineCommand.HostingServerName;
				
			}
			set
			{
				_HostingServerName_set=true;
				_GetBrokerMachineCommand.HostingServerName = value;
				
			}
		}

		/// <summary>
		/// The name of the hypervisor connection the hosting server is managed by.
		/// </summary>
		public  string HypervisorConnectionName
		{ 
			get
			{
				return _GetBrokerMachineCommand.HypervisorConnectionName;
				
			}
			set
			{
				_HypervisorConnectionName_set=true;
				_GetBrokerMachineCommand.HypervisorConnectionName = value;
				
			}
		}

		/// <summary>
		/// The UID of the hypervisor connection the hosting server is managed by.
		/// </summary>
		public  int? HypervisorConnectionUid
		{ 
			get
			{
				return _GetBrokerMachineCommand.HypervisorConnectionUid;
				
			}
			set
			{
				_HypervisorConnectionUid_set=true;
				_GetBrokerMachineCommand.HypervisorConnectionUid = value;
				
			}
		}

		/// <summary>
		/// The UID of the hypervisor connection the hosting server is managed by.
		/// </summary>
		public  Guid? HypHypervisorConnectionUid
		{ 
			get
			{
				return _GetBrokerMachineCommand.HypHypervisorConnectionUid;
				
			}
			set
			{
				_HypHypervisorConnectionUid_set=true;
				_GetBrokerMachineCommand.HypHypervisorConnectionUid = value;
				
			}
		}

		/// <summary>
		/// The icon for this desktop group
		/// </summary>
		public  int? IconUid
		{ 
			get
			{
				return _GetBrokerMachineCommand.IconUid;
				
			}
			set
			{
				_IconUid_set=true;
				_GetBrokerMachineCommand.IconUid = value;
				
			}
		}

		/// <summary>
		/// Indicates that the virtualized machine is configured to use an image that does not match the Desktop Group.
		/// </summary>
		public  bool? ImageOutOfDate
		{ 
			get
			{
				return _GetBrokerMachineCommand.ImageOutOfDate;
				
			}
			set
			{
				_ImageOutOfDate_set=true;
				_GetBrokerMachineCommand.ImageOutOfDate = value;
				
			}
		}

		/// <summary>
		/// Indicates whether the machine is in maintenance mode, meaning the machine cannot be allocated a session.
		/// </summary>
		public  bool InMaintenanceMode
		{ 
			get
			{
				return _GetBrokerMachineCommand.InMaintenanceMode;
				
			}
			set
			{
				// A bool has no unset state of its own. Assigning false sets the flag and sends
				// InMaintenanceMode false, which filters for machines not in maintenance mode
				// rather than leaving the filter off.
				_InMaintenanceMode_set=true;
				_GetBrokerMachineCommand.InMaintenanceMode = value;
				
			}
		}

		/// <summary>
		/// The IP address of the virtual machine
		/// </summary>
		public  string IPAddress
		{ 
			get
			{
				return _GetBrokerMachineCommand.IPAddress;
				
			}
			set
			{
				_IPAddress_set=true;
				_GetBrokerMachineCommand.IPAddress = value;
				
			}
		}

		/// <summary>
		/// Indicates whether the machine has been assigned to a specific user.
		/// </summary>
		public  bool IsAssigned
		{ 
			get
			{
				return _GetBrokerMachineCommand.IsAssigned;
				
			}
			set
			{
				// As with InMaintenanceMode, assigning false sends an explicit false filter.
				_IsAssigned_set=true;
				_GetBrokerMachineCommand.IsAssigned = value;
				
			}
		}

		/// <summary>
		/// Indicates whether this is a physical computer. A physical computer is a non-virtualized computer running a desktop operating system.
		/// </summary>
		public  bool IsPhysical
		{ 
			get
			{
				return _GetBrokerMachineCommand.IsPhysical;
				
			}
			set
			{
				_IsPhysical_set=true;
				_GetBrokerMachineCommand.IsPhysical = value;
				
			}
		}

		/// <summary>
		/// Indicates whether the machine has been reserved for a particular client device. 
		/// </summary>
		public  bool IsReserved
		{ 
			get
			{
				return _GetBrokerMachineCommand.IsReserved;
				
			}
			set
			{
				_IsReserved_set=true;
				_GetBrokerMachineCommand.IsReserved = value;
				
			}
		}

		/// <summary>
		/// Indicates the outcome of the last connection attempt. Is Failure if the last connection attempt failed; Is None if the last connection attempt succeeded.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.ConnectionFailureReason LastConnectionFailure
		{ 
			get
			{
				return _GetBrokerMachineCommand.LastConnectionFailure;
				
			}
			set
			{
				_LastConnectionFailure_set=true;
				_GetBrokerMachineCommand.LastConnectionFailure = value;
				
			}
		}

		/// <summary>
		/// The last time the machine was connected to.
		/// </summary>
		public  DateTime? LastConnectionTime
		{ 
			get
			{
				return _GetBrokerMachineCommand.LastConnectionTime;
				
			}
			set
			{
				_LastConnectionTime_set=true;
				_GetBrokerMachineCommand.LastConnectionTime = value;
				
			}
		}

		/// <summary>
		/// If the desktop has been allocated to a particular user, and given that the user is not in the list of fixed associations for this machine, then this will be the most recent user allocated a session on the machine.
		/// </summary>
		public  string LastConnectionUser
		{ 
			get
			{
				return _GetBrokerMachineCommand.LastConnectionUser;
				
			}
			set
			{
				_LastConnectionUser_set=true;
				_GetBrokerMachineCommand.LastConnectionUser = value;
				
			}
		}

		/// <summary>
		/// The reason for the last deregistration
		/// </summary>
		public  Citrix.Broker.Admin.SDK.DeregistrationReason? LastDeregistrationReason
		{ 
			get
			{
				return _GetBrokerMachineCommand.LastDeregistrationReason;
				
			}
			set
			{
				_LastDeregistrationReason_set=true;
				_GetBrokerMachineCommand.LastDeregistrationReason = value;
				
			}
		}

		/// <summary>
		/// The time of the last deregistration
		/// </summary>
		public  DateTime? LastDeregistrationTime
		{ 
			get
			{
				return _GetBrokerMachineCommand.LastDeregistrationTime;
				
			}
			set
			{
				_LastDeregistrationTime_set=true;
				_GetBrokerMachineCommand.LastDeregistrationTime = value;
				
			}
		}

		/// <summary>
		/// Description of the last error encountered communicating with this machine.
		/// </summary>
		public  string LastErrorReason
		{ 
			get
			{
				return _GetBrokerMachineCommand.LastErrorReason;
				
			}
			set
			{
				_LastErrorReason_set=true;
				_GetBrokerMachineCommand.LastErrorReason = value;
				
			}
		}

		/// <summary>
		/// Date and time of the last error encountered communicating with this machine.
		/// </summary>
		public  DateTime? LastErrorTime
		{ 
			get
			{
				return _GetBrokerMachineCommand.LastErrorTime;
				
			}
			set
			{
				_LastErrorTime_set=true;
				_GetBrokerMachineCommand.LastErrorTime = value;
				
			}
		}

		/// <summary>
		/// The time of the last update received from the hosting infrastructure.
		/// </summary>
		public  DateTime? LastHostingUpdateTime
		{ 
			get
			{
				return _GetBrokerMachineCommand.LastHostingUpdateTime;
				
			}
			set
			{
				_LastHostingUpdateTime_set=true;
				_GetBrokerMachineCommand.LastHostingUpdateTime = value;
				
			}
		}

		/// <summary>
		/// Description of the last error encountered while updating this machine. 
		/// </summary>
		public  string LastPvdErrorReason
		{ 
			get
			{
				return _GetBrokerMachineCommand.LastPvdErrorReason;
				
			}
			set
			{
				_LastPvdErrorReason_set=true;
				_GetBrokerMachineCommand.LastPvdErrorReason = value;
				
			}
		}

		/// <summary>
		/// Date and time of the last error encountered while updating this machine. 
		/// </summary>
		public  DateTime? LastPvdErrorTime
		{ 
			get
			{
				return _GetBrokerMachineCommand.LastPvdErrorTime;
				
			}
			set
			{
				_LastPvdErrorTime_set=true;
				_GetBrokerMachineCommand.LastPvdErrorTime = value;
				
			}
		}

		/// <summary>
		/// Load index for this machine.
		/// </summary>
		public  int? LoadIndex
		{ 
			get
			{
				return _GetBrokerMachineCommand.LoadIndex;
				
			}
			set
			{
				_LoadIndex_set=true;
				_GetBrokerMachineCommand.LoadIndex = value;
				
			}
		}

		/// <summary>
		/// The internal state of the machine.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.MachineInternalState MachineInternalState
		{ 
			get
			{
				return _GetBrokerMachineCommand.MachineInternalState;
				
			}
			set
			{
				_MachineInternalState_set=true;
				_GetBrokerMachineCommand.MachineInternalState = value;
				
			}
		}

		/// <summary>
		/// Specifies metadata that controls how the desktopgroup works.
		/// </summary>
		public  string Metadata
		{ 
			get
			{
				return _GetBrokerMachineCommand.Metadata;
				
			}
			set
			{
				_Metadata_set=true;
				_GetBrokerMachineCommand.Metadata = value;
				
			}
		}

		/// <summary>
		/// The type of the operating system that is installed on the machine.
		/// </summary>
		public  string OSType
		{ 
			get
			{
				return _GetBrokerMachineCommand.OSType;
				
			}
			set
			{
				_OSType_set=true;
				_GetBrokerMachineCommand.OSType = value;
				
			}
		}

		/// <summary>
		/// The version of the operating system that is installed on the machine.
		/// </summary>
		public  string OSVersion
		{ 
			get
			{
				return _GetBrokerMachineCommand.OSVersion;
				
			}
			set
			{
				_OSVersion_set=true;
				_GetBrokerMachineCommand.OSVersion = value;
				
			}
		}

		/// <summary>
		/// The PersistUserChanges mode of this desktop. See PersistUserChanges for the options.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.PersistUserChanges PersistUserChanges
		{ 
			get
			{
				return _GetBrokerMachineCommand.PersistUserChanges;
				
			}
			set
			{
				_PersistUserChanges_set=true;
				_GetBrokerMachineCommand.PersistUserChanges = value;
				
			}
		}

		/// <summary>
		/// Indicates whether a power action is currently pending against the machine.
		/// </summary>
		public  bool PowerActionPending
		{ 
			get
			{
				return _GetBrokerMachineCommand.PowerActionPending;
				
			}
			set
			{
				_PowerActionPending_set=true;
				_GetBrokerMachineCommand.PowerActionPending = value;
				
			}
		}

		/// <summary>
		/// The current power state of the machine.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.PowerState PowerState
		{ 
			get
			{
				return _GetBrokerMachineCommand.PowerState;
				
			}
			set
			{
				_PowerState_set=true;
				_GetBrokerMachineCommand.PowerState = value;
				
			}
		}

		/// <summary>
		/// Indicates how the machine is provisioned. Manually means that the administrator manually chose the machine when adding a RemotePC desktop. MCS means Citrix Machine Creation Services. PVS means Citrix XenServer Provisioning Services.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.ProvisioningType ProvisioningType
		{ 
			get
			{
				return _GetBrokerMachineCommand.ProvisioningType;
				
			}
			set
			{
				_ProvisioningType_set=true;
				_GetBrokerMachineCommand.ProvisioningType = value;
				
			}
		}

		/// <summary>
		/// The name of application session currently running on the machine.
		/// </summary>
		public  string PublishedApplication
		{ 
			get
			{
				return _GetBrokerMachineCommand.PublishedApplication;
				
			}
			set
			{
				_PublishedApplication_set=true;
				_GetBrokerMachineCommand.PublishedApplication = value;
				
			}
		}

		/// <summary>
		/// The name of any published desktop session currently running on the machine.
		/// </summary>
		public  string PublishedName
		{ 
			get
			{
				return _GetBrokerMachineCommand.PublishedName;
				
			}
			set
			{
				_PublishedName_set=true;
				_GetBrokerMachineCommand.PublishedName = value;
				
			}
		}

		/// <summary>
		/// The estimated time remaining for the current update of this machine.
		/// </summary>
		public  DateTime? PvdEstimatedCompletionTime
		{ 
			get
			{
				return _GetBrokerMachineCommand.PvdEstimatedCompletionTime;
				
			}
			set
			{
				_PvdEstimatedCompletionTime_set=true;
				_GetBrokerMachineCommand.PvdEstimatedCompletionTime = value;
				
			}
		}

		/// <summary>
		/// Percentage complete for the current update of this machine. If the image has not yet been downloaded or cached on this machine, this property returns zero.
		/// </summary>
		public  int? PvdPercentDone
		{ 
			get
			{
				return _GetBrokerMachineCommand.PvdPercentDone;
				
			}
			set
			{
				_PvdPercentDone_set=true;
				_GetBrokerMachineCommand.PvdPercentDone = value;
				
			}
		}

		/// <summary>
		/// The current stage of the update process on this machine.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.PvdStage PvdStage
		{ 
			get
			{
				return _GetBrokerMachineCommand.PvdStage;
				
			}
			set
			{
				_PvdStage_set=true;
				_GetBrokerMachineCommand.PvdStage = value;
				
			}
		}

		/// <summary>
		/// Data and time when the last update of this machine was started.
		/// </summary>
		public  DateTime? PvdUpdateStartTime
		{ 
			get
			{
				return _GetBrokerMachineCommand.PvdUpdateStartTime;
				
			}
			set
			{
				_PvdUpdateStartTime_set=true;
				_GetBrokerMachineCommand.PvdUpdateStartTime = value;
				
			}
		}

		/// <summary>
		/// Indicated whether the machine is really connected and registered with a controller.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.RegistrationState RegistrationState
		{ 
			get
			{
				return _GetBrokerMachineCommand.RegistrationState;
				
			}
			set
			{
				_RegistrationState_set=true;
				_GetBrokerMachineCommand.RegistrationState = value;
				
			}
		}

		/// <summary>
		/// Indicates whether the machine is set for daily reboots. VDAs will restart at a random time shortly after RebootScheduleTime. Users will be offered a restart when the number of minutes before the specified time equals the warning duration.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.ScheduledReboot ScheduledReboot
		{ 
			get
			{
				return _GetBrokerMachineCommand.ScheduledReboot;
				
			}
			set
			{
				_ScheduledReboot_set=true;
				_GetBrokerMachineCommand.ScheduledReboot = value;
				
			}
		}

		/// <summary>
		/// Is enabled if a secure ICA connection is required by any desktop or published application session currently connected to this machine.
		/// </summary>
		public  bool? SecureIcaRequired
		{ 
			get
			{
				return _GetBrokerMachineCommand.SecureIcaRequired;
				
			}
			set
			{
				_SecureIcaRequired_set=true;
				_GetBrokerMachineCommand.SecureIcaRequired = value;
				
			}
		}

		/// <summary>
		/// True for sessions established to User Monitored Systems.
		/// </summary>
		public  bool? SessionAutonomouslyBrokered
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionAutonomouslyBrokered;
				
			}
			set
			{
				_SessionAutonomouslyBrokered_set=true;
				_GetBrokerMachineCommand.SessionAutonomouslyBrokered = value;
				
			}
		}

		/// <summary>
		/// The IP address of the client end of any desktop or application session on the machine. Displays as "0.0.0.0" if no sessions are currently connected to the machine.
		/// </summary>
		public  string SessionClientAddress
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionClientAddress;
				
			}
			set
			{
				_SessionClientAddress_set=true;
				_GetBrokerMachineCommand.SessionClientAddress = value;
				
			}
		}

		/// <summary>
		/// The machine name portion of the user credentials currently logged on to any desktop or application session on the machine.
		/// </summary>
		public  string SessionClientName
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionClientName;
				
			}
			set
			{
				_SessionClientName_set=true;
				_GetBrokerMachineCommand.SessionClientName = value;
				
			}
		}

		/// <summary>
		/// Citrix Workspace app version.
		/// </summary>
		public  string SessionClientVersion
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionClientVersion;
				
			}
			set
			{
				_SessionClientVersion_set=true;
				_GetBrokerMachineCommand.SessionClientVersion = value;
				
			}
		}

		/// <summary>
		/// If the connection is normal or Citrix Workspace app for HTML5, this value is the same as SessionClientAddress. If the client is a Smart Access gateway, this is the originating host name. If the connection is from the StoreFront backend server, and not from a gateway or Citrix Workspace app, this value is the host name contained in the "via" header. If none of these, the value is empty.
		/// </summary>
		public  string SessionConnectedViaHostName
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionConnectedViaHostName;
				
			}
			set
			{
				_SessionConnectedViaHostName_set=true;
				_GetBrokerMachineCommand.SessionConnectedViaHostName = value;
				
			}
		}

		/// <summary>
		/// If the connection is normal or Citrix Workspace app for HTML5, this value is the same as SessionClientAddress. If the client is a gateway or the connection is from the StoreFront backend server and not from a gateway and not normal and not Citrix Workspace app for HTML5, the value is the IP address contained in the "via" header.
		/// </summary>
		public  string SessionConnectedViaIP
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionConnectedViaIP;
				
			}
			set
			{
				_SessionConnectedViaIP_set=true;
				_GetBrokerMachineCommand.SessionConnectedViaIP = value;
				
			}
		}

		/// <summary>
		/// The total number of sessions on the machines.
		/// </summary>
		public  int SessionCount
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionCount;
				
			}
			set
			{
				_SessionCount_set=true;
				_GetBrokerMachineCommand.SessionCount = value;
				
			}
		}

		/// <summary>
		/// The client device ID of any desktop or application session currently connected to this machine.
		/// </summary>
		public  string SessionDeviceId
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionDeviceId;
				
			}
			set
			{
				_SessionDeviceId_set=true;
				_GetBrokerMachineCommand.SessionDeviceId = value;
				
			}
		}

		/// <summary>
		/// The client hardware ID of any desktop or application session currently connected to this machine.
		/// </summary>
		public  string SessionHardwareId
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionHardwareId;
				
			}
			set
			{
				_SessionHardwareId_set=true;
				_GetBrokerMachineCommand.SessionHardwareId = value;
				
			}
		}

		/// <summary>
		/// Indicates whether the current session is from a hidden (stealth) application.
		/// </summary>
		public  bool? SessionHidden
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionHidden;
				
			}
			set
			{
				_SessionHidden_set=true;
				_GetBrokerMachineCommand.SessionHidden = value;
				
			}
		}

		/// <summary>
		/// The session key (GUID) of any desktop or application session currently connected to this machine.
		/// </summary>
		public  Guid? SessionKey
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionKey;
				
			}
			set
			{
				_SessionKey_set=true;
				_GetBrokerMachineCommand.SessionKey = value;
				
			}
		}

		/// <summary>
		/// If the connection came from StoreFront, this is the host name. Note: the StoreFront server machine can be behind a gateway, but the gateway is not included.
		/// </summary>
		public  string SessionLaunchedViaHostName
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionLaunchedViaHostName;
				
			}
			set
			{
				_SessionLaunchedViaHostName_set=true;
				_GetBrokerMachineCommand.SessionLaunchedViaHostName = value;
				
			}
		}

		/// <summary>
		/// If the connection came from StoreFront, this is the address. Note: the StoreFront server machine can be behind a gateway, but the gateway is not included.
		/// </summary>
		public  string SessionLaunchedViaIP
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionLaunchedViaIP;
				
			}
			set
			{
				_SessionLaunchedViaIP_set=true;
				_GetBrokerMachineCommand.SessionLaunchedViaIP = value;
				
			}
		}

		/// <summary>
		/// The protocol name portion of the user credentials currently logged on to any desktop or application session on the machine.
		/// </summary>
		public  string SessionProtocol
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionProtocol;
				
			}
			set
			{
				_SessionProtocol_set=true;
				_GetBrokerMachineCommand.SessionProtocol = value;
				
			}
		}

		/// <summary>
		/// Indicates whether a secure ICA connection is used by any desktop or published application session currently connected to this machine.
		/// </summary>
		public  bool? SessionSecureIcaActive
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionSecureIcaActive;
				
			}
			set
			{
				_SessionSecureIcaActive_set=true;
				_GetBrokerMachineCommand.SessionSecureIcaActive = value;
				
			}
		}

		/// <summary>
		/// The total number of established sessions on the machines.
		/// </summary>
		public  int SessionsEstablished
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionsEstablished;
				
			}
			set
			{
				_SessionsEstablished_set=true;
				_GetBrokerMachineCommand.SessionsEstablished = value;
				
			}
		}

		/// <summary>
		/// SmartAccess Capability tags obtained from the Gateway for the current user's assigned machine session.
		/// </summary>
		public  string SessionSmartAccessTag
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionSmartAccessTag;
				
			}
			set
			{
				_SessionSmartAccessTag_set=true;
				_GetBrokerMachineCommand.SessionSmartAccessTag = value;
				
			}
		}

		/// <summary>
		/// The total number of pending sessions on the machines.
		/// </summary>
		public  int SessionsPending
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionsPending;
				
			}
			set
			{
				_SessionsPending_set=true;
				_GetBrokerMachineCommand.SessionsPending = value;
				
			}
		}

		/// <summary>
		/// The start time of any desktop or application session currently connected to this machine.
		/// </summary>
		public  DateTime? SessionStartTime
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionStartTime;
				
			}
			set
			{
				_SessionStartTime_set=true;
				_GetBrokerMachineCommand.SessionStartTime = value;
				
			}
		}

		/// <summary>
		/// The state of sessions on the machine.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.SessionState? SessionState
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionState;
				
			}
			set
			{
				_SessionState_set=true;
				_GetBrokerMachineCommand.SessionState = value;
				
			}
		}

		/// <summary>
		/// The last date/time that there has been a change in a session's state.
		/// </summary>
		public  DateTime? SessionStateChangeTime
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionStateChangeTime;
				
			}
			set
			{
				_SessionStateChangeTime_set=true;
				_GetBrokerMachineCommand.SessionStateChangeTime = value;
				
			}
		}

		/// <summary>
		/// Indicates the assistance support level for the session.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.SessionSupport SessionSupport
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionSupport;
				
			}
			set
			{
				_SessionSupport_set=true;
				_GetBrokerMachineCommand.SessionSupport = value;
				
			}
		}

		/// <summary>
		/// The session type of any desktop or application session currently connected to this machine.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.SessionType? SessionType
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionType;
				
			}
			set
			{
				_SessionType_set=true;
				_GetBrokerMachineCommand.SessionType = value;
				
			}
		}

		/// <summary>
		/// The session id of any desktop or application session currently connected to this machine.
		/// </summary>
		public  long? SessionUid
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionUid;
				
			}
			set
			{
				_SessionUid_set=true;
				_GetBrokerMachineCommand.SessionUid = value;
				
			}
		}

		/// <summary>
		/// The name portion of the user credentials currently connected to any desktop or application session on the machine.
		/// </summary>
		public  string SessionUserName
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionUserName;
				
			}
			set
			{
				_SessionUserName_set=true;
				_GetBrokerMachineCommand.SessionUserName = value;
				
			}
		}

		/// <summary>
		/// The Security Identifier (SID) of the user currently connected to the machine.
		/// </summary>
		public  string SessionUserSID
		{ 
			get
			{
				return _GetBrokerMachineCommand.SessionUserSID;
				
			}
			set
			{
				_SessionUserSID_set=true;
				_GetBrokerMachineCommand.SessionUserSID = value;
				
			}
		}

		/// <summary>
		/// The Security Identifier (SID) of the machine.
		/// </summary>
		public  string SID
		{ 
			get
			{
				return _GetBrokerMachineCommand.SID;
				
			}
			set
			{
				_SID_set=true;
				_GetBrokerMachineCommand.SID = value;
				
			}
		}

		/// <summary>
		/// The summary state of the machine.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.DesktopSummaryState SummaryState
		{ 
			get
			{
				return _GetBrokerMachineCommand.SummaryState;
				
			}
			set
			{
				_SummaryState_set=true;
				_GetBrokerMachineCommand.SummaryState = value;
				
			}
		}

		/// <summary>
		/// The list of power actions supported by this machine.
		/// </summary>
		public  string[] SupportedPowerActions
		{ 
			get
			{
				return _GetBrokerMachineCommand.SupportedPowerActions;
				
			}
			set
			{
				// The array reference is stored as given, and Command sends whatever this property
				// returns when Command is read. An empty array still counts as assigned.
				_SupportedPowerActions_set=true;
				_GetBrokerMachineCommand.SupportedPowerActions = value;
				
			}
		}

		/// <summary>
		/// An optional set of arbitrary keywords that may be associated with a particular machine.
		/// </summary>
		public  string Tag
		{ 
			get
			{
				return _GetBrokerMachineCommand.Tag;
				
			}
			set
			{
				_Tag_set=true;
				_GetBrokerMachineCommand.Tag = value;
				
			}
		}

		/// <summary>
		/// UUID of the machine as known by the hosting infrastructure
		/// </summary>
		public  Guid UUID
		{ 
			get
			{
				return _GetBrokerMachineCommand.UUID;
				
			}
			set
			{
				// Non-nullable Guid. The flag, not the value, decides whether the UUID filter is
				// sent.
				_UUID_set=true;
				_GetBrokerMachineCommand.UUID = value;
				
			}
		}

		/// <summary>
		/// The state of the VM tools on the machine.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.VMToolsState VMToolsState
		{ 
			get
			{
				return _GetBrokerMachineCommand.VMToolsState;
				
			}
			set
			{
				_VMToolsState_set=true;
				_GetBrokerMachineCommand.VMToolsState = value;
				
			}
		}

		/// <summary>
		/// Indicates whether the machine will be shut down after use.
		/// </summary>
		public  bool WillShutdownAfterUse
		{ 
			get
			{
				return _GetBrokerMachineCommand.WillShutdownAfterUse;
				
			}
			set
			{
				_WillShutdownAfterUse_set=true;
				_GetBrokerMachineCommand.WillShutdownAfterUse = value;
				
			}
		}

		/// <summary>
		/// Indicates how a machine negotiates a Windows Connection. See WindowsConnectionSetting for the available options.
		/// </summary>
		public  Citrix.Broker.Admin.SDK.WindowsConnectionSetting? WindowsConnectionSetting
		{ 
			get
			{
				return _GetBrokerMachineCommand.WindowsConnectionSetting;
				
			}
			set
			{
				_WindowsConnectionSetting_set=true;
				_GetBrokerMachineCommand.WindowsConnectionSetting = value;
				
			}
		}

		/// <summary>
		/// The name of the zone this machine is in.
		/// </summary>
		public  string ZoneName
		{ 
			get
			{
				return _GetBrokerMachineCommand.ZoneName;
				
			}
			set
			{
				_ZoneName_set=true;
				_GetBrokerMachineCommand.ZoneName = value;
				
			}
		}

		/// <summary>
		/// UID of the zone this machine is in.
		/// </summary>
		public  Guid ZoneUid
		{ 
			get
			{
				return _GetBrokerMachineCommand.ZoneUid;
				
			}
			set
			{
				// Non-nullable Guid. An empty Guid becomes a filter only if it was explicitly
				// assigned.
				_ZoneUid_set=true;
				_GetBrokerMachineCommand.ZoneUid = value;
				
			}
		}

		/// <summary>
		/// Specify which properties to be returned.
		/// </summary>
		public  string[] Property
		{ 
			get
			{
				return _GetBrokerMachineCommand.Property;
				
			}
			set
			{
				// Limits which properties the returned objects carry. Results passed to
				// ConvertResult then hold only the listed properties, so members of T that are not
				// listed get no value from this query.
				_Property_set=true;
				_GetBrokerMachineCommand.Property = value;
				
			}
		}

		/// <summary>
		/// Returns the total count of data records.
		/// </summary>
		public  System.Management.Automation.SwitchParameter ReturnTotalRecordCount
		{ 
			get
			{
				return _GetBrokerMachineCommand.ReturnTotalRecordCount;
				
			}
			set
			{
				// SwitchParameter is a value type. Assigning one whose IsPresent is false still
				// sets the flag, and Command then passes the switch with that false value instead
				// of leaving it out.
				_ReturnTotalRecordCount_set=true;
				_GetBrokerMachineCommand.ReturnTotalRecordCount = value;
				
			}
		}

		/// <summary>
		/// Maximum records to be retrieved.
		/// </summary>
		public  int MaxRecordCount
		{ 
			get
			{
				return _GetBrokerMachineCommand.MaxRecordCount;
				
			}
			set
			{
				// Used together with Skip for paging. For example, Skip = 200 and MaxRecordCount =
				// 100 request the third page of 100 records. Leaving this unassigned sends no
				// MaxRecordCount at all, so the cmdlet's own default applies.
				_MaxRecordCount_set=true;
				_GetBrokerMachineCommand.MaxRecordCount = value;
				
			}
		}

		/// <summary>
		/// Specify how many records to skip
		/// </summary>
		public  int Skip
		{ 
			get
			{
				return _GetBrokerMachineCommand.Skip;
				
			}
			set
			{
				// An assigned Skip of 0 is sent as-is. Leaving it unassigned sends nothing, which
				// the cmdlet treats as starting from the first record.
				_Skip_set=true;
				_GetBrokerMachineCommand.Skip = value;
				
			}
		}

		/// <summary>
		/// Specify which properties to sort the results by. Example: -SortBy "+PropertyA, -PropertyB"
		/// </summary>
		public  string SortBy
		{ 
			get
			{
				return _GetBrokerMachineCommand.SortBy;
				
			}
			set
			{
				// Format shown in the summary above: a leading + sorts ascending, a leading -
				// sorts descending. Paging through Skip only gives stable pages if a sort order is
				// fixed.
				_SortBy_set=true;
				_GetBrokerMachineCommand.SortBy = value;
				
			}
		}

		/// <summary>
		/// A string that specifies a filter to be applied on the results.
		/// </summary>
		public  string Filter
		{ 
			get
			{
				return _GetBrokerMachineCommand.Filter;
				
			}
			set
			{
				// Passed to the cmdlet as a single string. Any quoting inside it has to be valid
				// for the cmdlet's filter syntax, because this wrapper does not change it.
				_Filter_set=true;
				_GetBrokerMachineCommand.Filter = value;
				
			}
		}

		/// <summary>
		/// The URL for the web service endpoint to which the service should connect.
		/// </summary>
		public  string AdminAddress
		{ 
			get
			{
				return _GetBrokerMachineCommand.AdminAddress;
				
			}
			set
			{
				// Only sent when assigned. Otherwise the cmdlet connects with whatever default the
				// runspace provides.
				_AdminAddress_set=true;
				_GetBrokerMachineCommand.AdminAddress = value;
				
			}
		}

		/// <summary>
		/// An optional token string that represents a bearer token used to authorize access to the service. The Create-XDAuthenticationToken cmdlet can be used to create such a token.
		/// </summary>
		public  string BearerToken
		{ 
			get
			{
				return _GetBrokerMachineCommand.BearerToken;
				
			}
			set
			{
				// Sent as a plain string parameter, like every other option. The value is held in
				// the inner command object for the wrapper's lifetime.
				_BearerToken_set=true;
				_GetBrokerMachineCommand.BearerToken = value;
				
			}
		}

        /// <summary>
        /// Turns the raw pipeline output into T instances through the ConvertToCollection
        /// extension. This method adds no filtering or checks of its own, so it gets exactly the
        /// objects the command returned.
        /// </summary>
        public Collection<T> ConvertResult(Collection<System.Management.Automation.PSObject> psObjects)
        {
            return psObjects.ConvertToCollection<T>();
        }

        /// <summary>
        /// Builds a new Command on every read. Repeated reads do not share parameter collections,
        /// and each read reflects the current property values and flags. Reading it has no side
        /// effects on the wrapper.
        /// </summary>
        public Command Command
        {
            get
            {
                // The cmdlet name must match the command exposed by the broker snap-in loaded in
                // the runspace that runs this Command. Otherwise invoking it fails to resolve the
                // command.
                System.Management.Automation.Runspaces.Command c = new System.Management.Automation.Runspaces.Command("Get-BrokerMachine");
				// Each flag is tested exactly once, so a parameter name is added at most once per
				// Command. PowerShell binds these by name, so the order of the checks below does
				// not affect the result. Values are read through the getters at build time, so the
				// latest assignment before the read is the one sent.
				if (_Uid_set)
				{
					c.Parameters.Add("Uid", Uid);
				}
				if (_MachineName_set)
				{
					c.Parameters.Add("MachineName", MachineName);
				}
				if (_AgentVersion_set)
				{
					c.Parameters.Add("AgentVersion", AgentVersion);
				}
				if (_AllocationType_set)
				{
					c.Parameters.Add("AllocationType", AllocationType);
				}
				if (_ApplicationInUse_set)
				{
					c.Parameters.Add("ApplicationInUse", ApplicationInUse);
				}
				if (_AssignedClientName_set)
				{
					c.Parameters.Add("AssignedClientName", AssignedClientName);
				}
				if (_AssignedIPAddress_set)
				{
					c.Parameters.Add("AssignedIPAddress", AssignedIPAddress);
				}
				if (_AssignedUserSID_set)
				{
					c.Parameters.Add("AssignedUserSID", AssignedUserSID);
				}
				if (_AssociatedTenantId_set)
				{
					// The value may be null if null was assigned. It is still added, because the
					// flag was set.
					c.Parameters.Add("AssociatedTenantId", AssociatedTenantId);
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
				if (_CatalogName_set)
				{
					c.Parameters.Add("CatalogName", CatalogName);
				}
				if (_CatalogUid_set)
				{
					// Reads the int through the getter. A flagged 0 is passed as a real filter
					// value.
					c.Parameters.Add("CatalogUid", CatalogUid);
				}
				if (_CatalogUUID_set)
				{
					c.Parameters.Add("CatalogUUID", CatalogUUID);
				}
				if (_ColorDepth_set)
				{
					c.Parameters.Add("ColorDepth", ColorDepth);
				}
				if (_ControllerDNSName_set)
				{
					c.Parameters.Add("ControllerDNSName", ControllerDNSName);
				}
				if (_DeliveryType_set)
				{
					c.Parameters.Add("DeliveryType", DeliveryType);
				}
				if (_Description_set)
				{
					c.Parameters.Add("Description", Description);
				}
				if (_DesktopCondition_set)
				{
					c.Parameters.Add("DesktopCondition", DesktopCondition);
				}
				if (_DesktopGroupName_set)
				{
					c.Parameters.Add("DesktopGroupName", DesktopGroupName);
				}
				if (_DesktopGroupUid_set)
				{
					c.Parameters.Add("DesktopGroupUid", DesktopGroupUid);
				}
				if (_DesktopGroupUUID_set)
				{
					c.Parameters.Add("DesktopGroupUUID", DesktopGroupUUID);
				}
				if (_DesktopKind_set)
				{
					c.Parameters.Add("DesktopKind", DesktopKind);
				}
				if (_DesktopUid_set)
				{
					c.Parameters.Add("DesktopUid", DesktopUid);
				}
				if (_DNSName_set)
				{
					c.Parameters.Add("DNSName", DNSName);
				}
				if (_FaultState_set)
				{
					c.Parameters.Add("FaultState", FaultState);
				}
				if (_FunctionalLevel_set)
				{
					c.Parameters.Add("FunctionalLevel", FunctionalLevel);
				}
				if (_HostedMachineId_set)
				{
					c.Parameters.Add("HostedMachineId", HostedMachineId);
				}
				if (_HostedMachineName_set)
				{
					c.Parameters.Add("HostedMachineName", HostedMachineName);
				}
				if (_HostingServerName_set)
				{
					c.Parameters.Add("HostingServerName", HostingServerName);
				}
				if (_HypervisorConnectionName_set)
				{
					c.Parameters.Add("HypervisorConnectionName", HypervisorConnectionName);
				}
				if (_HypervisorConnectionUid_set)
				{
					c.Parameters.Add("HypervisorConnectionUid", HypervisorConnectionUid);
				}
				if (_HypHypervisorConnectionUid_set)
				{
					c.Parameters.Add("HypHypervisorConnectionUid", HypHypervisorConnectionUid);
				}
				if (_IconUid_set)
				{
					c.Parameters.Add("IconUid", IconUid);
				}
				if (_ImageOutOfDate_set)
				{
					c.Parameters.Add("ImageOutOfDate", ImageOutOfDate);
				}
				if (_InMaintenanceMode_set)
				{
					// Passes the bool value as the parameter's argument, so false becomes an
					// explicit filter.
					c.Parameters.Add("InMaintenanceMode", InMaintenanceMode);
				}
				if (_IPAddress_set)
				{
					c.Parameters.Add("IPAddress", IPAddress);
				}
				if (_IsAssigned_set)
				{
					c.Parameters.Add("IsAssigned", IsAssigned);
				}
				if (_IsPhysical_set)
				{
					c.Parameters.Add("IsPhysical", IsPhysical);
				}
				if (_IsReserved_set)
				{
					c.Parameters.Add("IsReserved", IsReserved);
				}
				if (_LastConnectionFailure_set)
				{
					c.Parameters.Add("LastConnectionFailure", LastConnectionFailure);
				}
				if (_LastConnectionTime_set)
				{
					c.Parameters.Add("LastConnectionTime", LastConnectionTime);
				}
				if (_LastConnectionUser_set)
				{
					c.Parameters.Add("LastConnectionUser", LastConnectionUser);
				}
				if (_LastDeregistrationReason_set)
				{
					c.Parameters.Add("LastDeregistrationReason", LastDeregistrationReason);
				}
				if (_LastDeregistrationTime_set)
				{
					c.Parameters.Add("LastDeregistrationTime", LastDeregistrationTime);
				}
				if (_LastErrorReason_set)
				{
					c.Parameters.Add("LastErrorReason", LastErrorReason);
				}
				if (_LastErrorTime_set)
				{
					c.Parameters.Add("LastErrorTime", LastErrorTime);
				}
				if (_LastHostingUpdateTime_set)
				{
					c.Parameters.Add("LastHostingUpdateTime", LastHostingUpdateTime);
				}
				if (_LastPvdErrorReason_set)
				{
					c.Parameters.Add("LastPvdErrorReason", LastPvdErrorReason);
				}
				if (_LastPvdErrorTime_set)
				{
					c.Parameters.Add("LastPvdErrorTime", LastPvdErrorTime);
				}
				if (_LoadIndex_set)
				{
					c.Parameters.Add("LoadIndex", LoadIndex);
				}
				if (_MachineInternalState_set)
				{
					c.Parameters.Add("MachineInternalState", MachineInternalState);
				}
				if (_Metadata_set)
				{
					c.Parameters.Add("Metadata", Metadata);
				}
				if (_OSType_set)
				{
					c.Parameters.Add("OSType", OSType);
				}
				if (_OSVersion_set)
				{
					c.Parameters.Add("OSVersion", OSVersion);
				}
				if (_PersistUserChanges_set)
				{
					c.Parameters.Add("PersistUserChanges", PersistUserChanges);
				}
				if (_PowerActionPending_set)
				{
					c.Parameters.Add("PowerActionPending", PowerActionPending);
				}
				if (_PowerState_set)
				{
					c.Parameters.Add("PowerState", PowerState);
				}
				if (_ProvisioningType_set)
				{
					c.Parameters.Add("ProvisioningType", ProvisioningType);
				}
				if (_PublishedApplication_set)
				{
					c.Parameters.Add("PublishedApplication", PublishedApplication);
				}
				if (_PublishedName_set)
				{
					c.Parameters.Add("PublishedName", PublishedName);
				}
				if (_PvdEstimatedCompletionTime_set)
				{
					c.Parameters.Add("PvdEstimatedCompletionTime", PvdEstimatedCompletionTime);
				}
				if (_PvdPercentDone_set)
				{
					c.Parameters.Add("PvdPercentDone", PvdPercentDone);
				}
				if (_PvdStage_set)
				{
					c.Parameters.Add("PvdStage", PvdStage);
				}
				if (_PvdUpdateStartTime_set)
				{
					c.Parameters.Add("PvdUpdateStartTime", PvdUpdateStartTime);
				}
				if (_RegistrationState_set)
				{
					c.Parameters.Add("RegistrationState", RegistrationState);
				}
				if (_ScheduledReboot_set)
				{
					c.Parameters.Add("ScheduledReboot", ScheduledReboot);
				}
				if (_SecureIcaRequired_set)
				{
					c.Parameters.Add("SecureIcaRequired", SecureIcaRequired);
				}
				if (_SessionAutonomouslyBrokered_set)
				{
					c.Parameters.Add("SessionAutonomouslyBrokered", SessionAutonomouslyBrokered);
				}
				if (_SessionClientAddress_set)
				{
					c.Parameters.Add("SessionClientAddress", SessionClientAddress);
				}
				if (_SessionClientName_set)
				{
					c.Parameters.Add("SessionClientName", SessionClientName);
				}
				if (_SessionClientVersion_set)
				{
					c.Parameters.Add("SessionClientVersion", SessionClientVersion);
				}
				if (_SessionConnectedViaHostName_set)
				{
					c.Parameters.Add("SessionConnectedViaHostName", SessionConnectedViaHostName);
				}
				if (_SessionConnectedViaIP_set)
				{
					c.Parameters.Add("SessionConnectedViaIP", SessionConnectedViaIP);
				}
				if (_SessionCount_set)
				{
					c.Parameters.Add("SessionCount", SessionCount);
				}
				if (_SessionDeviceId_set)
				{
					c.Parameters.Add("SessionDeviceId", SessionDeviceId);
				}
				if (_SessionHardwareId_set)
				{
					c.Parameters.Add("SessionHardwareId", SessionHardwareId);
				}
				if (_SessionHidden_set)
				{
					c.Parameters.Add("SessionHidden", SessionHidden);
				}
				if (_SessionKey_set)
				{
					c.Parameters.Add("SessionKey", SessionKey);
				}
				if (_SessionLaunchedViaHostName_set)
				{
					c.Parameters.Add("SessionLaunchedViaHostName", SessionLaunchedViaHostName);
				}
				if (_SessionLaunchedViaIP_set)
				{
					c.Parameters.Add("SessionLaunchedViaIP", SessionLaunchedViaIP);
				}
				if (_SessionProtocol_set)
				{
					c.Parameters.Add("SessionProtocol", SessionProtocol);
				}
				if (_SessionSecureIcaActive_set)
				{
					c.Parameters.Add("SessionSecureIcaActive", SessionSecureIcaActive);
				}
				if (_SessionsEstablished_set)
				{
					c.Parameters.Add("SessionsEstablished", SessionsEstablished);
				}
				if (_SessionSmartAccessTag_set)
				{
					c.Parameters.Add("SessionSmartAccessTag", SessionSmartAccessTag);
				}
				if (_SessionsPending_set)
				{
					c.Parameters.Add("SessionsPending", SessionsPending);
				}
				if (_SessionStartTime_set)
				{
					c.Parameters.Add("SessionStartTime", SessionStartTime);
				}
				if (_SessionState_set)
				{
					c.Parameters.Add("SessionState", SessionState);
				}
				if (_SessionStateChangeTime_set)
				{
					c.Parameters.Add("SessionStateChangeTime", SessionStateChangeTime);
				}
				if (_SessionSupport_set)
				{
					c.Parameters.Add("SessionSupport", SessionSupport);
				}
				if (_SessionType_set)
				{
					c.Parameters.Add("SessionType", SessionType);
				}
				if (_SessionUid_set)
				{
					c.Parameters.Add("SessionUid", SessionUid);
				}
				if (_SessionUserName_set)
				{
					c.Parameters.Add("SessionUserName", SessionUserName);
				}
				if (_SessionUserSID_set)
				{
					c.Parameters.Add("SessionUserSID", SessionUserSID);
				}
				if (_SID_set)
				{
					c.Parameters.Add("SID", SID);
				}
				if (_SummaryState_set)
				{
					c.Parameters.Add("SummaryState", SummaryState);
				}
				if (_SupportedPowerActions_set)
				{
					// Passes the same array the property returns. If the array was assigned null,
					// the parameter is added with a null argument.
					c.Parameters.Add("SupportedPowerActions", SupportedPowerActions);
				}
				if (_Tag_set)
				{
					c.Parameters.Add("Tag", Tag);
				}
				if (_UUID_set)
				{
					c.Parameters.Add("UUID", UUID);
				}
				if (_VMToolsState_set)
				{
					c.Parameters.Add("VMToolsState", VMToolsState);
				}
				if (_WillShutdownAfterUse_set)
				{
					c.Parameters.Add("WillShutdownAfterUse", WillShutdownAfterUse);
				}
				if (_WindowsConnectionSetting_set)
				{
					c.Parameters.Add("WindowsConnectionSetting", WindowsConnectionSetting);
				}
				if (_ZoneName_set)
				{
					c.Parameters.Add("ZoneName", ZoneName);
				}
				if (_ZoneUid_set)
				{
					c.Parameters.Add("ZoneUid", ZoneUid);
				}
				if (_Property_set)
				{
					// Output-shaping and paging parameters are added after all filter parameters.
					// This ordering only groups them, because binding is by name.
					c.Parameters.Add("Property", Property);
				}
				if (_ReturnTotalRecordCount_set)
				{
					// Passes the SwitchParameter value itself, so its IsPresent state decides
					// whether the switch is effectively on.
					c.Parameters.Add("ReturnTotalRecordCount", ReturnTotalRecordCount);
				}
				if (_MaxRecordCount_set)
				{
					// Paired with Skip below to fetch one page. If only one of the two was
					// assigned, only that one is sent.
					c.Parameters.Add("MaxRecordCount", MaxRecordCount);
				}
				if (_Skip_set)
				{
					// A flagged Skip is sent even when it is 0.
					c.Parameters.Add("Skip", Skip);
				}
				if (_SortBy_set)
				{
					c.Parameters.Add("SortBy", SortBy);
				}
				if (_Filter_set)
				{
					c.Parameters.Add("Filter", Filter);
				}
				// Connection parameters are added last, in the same way. If neither was assigned,
				// the command carries only the filters and paging options.
				if (_AdminAddress_set)
				{
					c.Parameters.Add("AdminAddress", AdminAddress);
				}
				// Added only when assigned, so a wrapper that never touched BearerToken sends no
				// token parameter at all.
				if (_BearerToken_set)
				{
					c.Parameters.Add("BearerToken", BearerToken);
				}
                // If no property was ever assigned, this returns a bare Get-BrokerMachine with no
                // parameters, which queries machines without any filter or paging limit from this
                // wrapper.
                return c;
            }
        }
    }
}
