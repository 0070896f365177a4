/*
 * Builds a Get-BrokerDesktop PowerShell command from typed settings and turns a collection of
 * PSObject results into a typed collection. Each public property reads and writes the matching
 * property on one private GetBrokerDesktopCommand object. Each setter also raises a private bool
 * flag for that property. Reading the Command property creates a new runspace Command and adds a
 * named parameter only for properties whose flag is true, taking each value back through the
 * wrapper's own getter. Properties must therefore be set before Command is read. ConvertResult
 * uses none of this state and converts whatever PSObject collection the caller passes in.
 */
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Citrix.Broker.Admin.SDK;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    /// <summary>
    /// Generic over T, the element type that ConvertResult produces. T has no constraint here, so
    /// any limits on conversion come from ConvertToCollection&lt;T&gt;. One instance holds one
    /// growing set of parameter values: nothing in this type clears a value or lowers a flag, so
    /// reusing an instance for another query carries every earlier setting along.
    /// </summary>
    public class GetBrokerDesktopCommandWrapper<T> : ICommandWrapper<T>
    {
        #region fields

        /// <summary>
        /// Value store shared by every property. It is created once in the constructor and never
        /// replaced. The Command getter reads values back through the wrapper properties, and those
        /// properties read from this object, so this object is the single source of each parameter
        /// value.
        /// </summary>
        private GetBrokerDesktopCommand _GetBrokerDesktopCommand;

        /// <summary>
        /// Records whether Uid was ever assigned. An int cannot show "unset": an untouched Uid and
        /// an explicit Uid = 0 both read as 0, but only the explicit assignment sends a Uid
        /// parameter. Every other _set field plays the same role for its own property.
        /// </summary>
        private bool _Uid_set;

        /// <summary>
        /// For a string property the flag alone decides inclusion. Assigning null to MachineName
        /// still raises it, and Command then adds MachineName with whatever the getter returns.
        /// </summary>
        private bool _MachineName_set;

        private bool _AgentVersion_set;

        private bool _ApplicationInUse_set;

        private bool _AssignedClientName_set;

        private bool _AssignedIPAddress_set;

        private bool _AssociatedUserFullName_set;

        private bool _AssociatedUserName_set;

        private bool _AssociatedUserUPN_set;

        /// <summary>
        /// AutonomouslyBrokered is bool?, so it has three assignable states: true, false and null.
        /// All three raise this flag, so a null assignment still puts the parameter on the command.
        /// </summary>
        private bool _AutonomouslyBrokered_set;

        private bool _CatalogName_set;

        private bool _CatalogUid_set;

        private bool _ClientAddress_set;

        private bool _ClientName_set;

        private bool _ClientVersion_set;

        private bool _ColorDepth_set;

        private bool _ConnectedViaHostName_set;

        private bool _ConnectedViaIP_set;

        private bool _ControllerDNSName_set;

        /// <summary>
        /// DeliveryType is a non-nullable enum, so its getter always yields some enum value even
        /// when nothing was assigned. Only this flag shows that the caller chose one.
        /// </summary>
        private bool _DeliveryType_set;

        private bool _Description_set;

        private bool _DesktopCondition_set;

        private bool _DesktopGroupName_set;

        private bool _DesktopGroupUid_set;

        private bool _DesktopKind_set;

        private bool _DeviceId_set;

        private bool _DNSName_set;

        private bool _FunctionalLevel_set;

        private bool _HardwareId_set;

        private bool _HostedMachineId_set;

        private bool _HostedMachineName_set;

        private bool _HostingServerName_set;

        private bool _HypervisorConnectionName_set;

        private bool _HypervisorConnectionUid_set;

        private bool _IconUid_set;

        private bool _ImageOutOfDate_set;

        /// <summary>
        /// InMaintenanceMode is a plain bool. Without the flag, an explicit false could not be told
        /// apart from never assigned, and a false filter could never be sent.
        /// </summary>
        private bool _InMaintenanceMode_set;

        private bool _IPAddress_set;

        private bool _IsAssigned_set;

        private bool _IsPhysical_set;

        private bool _LastConnectionFailure_set;

        /// <summary>
        /// LastConnectionTime is DateTime?. As with the other nullable properties, the flag is
        /// raised whether the assigned value is a time or null.
        /// </summary>
        private bool _LastConnectionTime_set;

        private bool _LastConnectionUser_set;

        private bool _LastDeregistrationReason_set;

        private bool _LastDeregistrationTime_set;

        private bool _LastErrorReason_set;

        private bool _LastErrorTime_set;

        private bool _LastHostingUpdateTime_set;

        private bool _LaunchedViaHostName_set;

        private bool _LaunchedViaIP_set;

        private bool _MachineInternalState_set;

        private bool _MachineUid_set;

        private bool _OSType_set;

        private bool _OSVersion_set;

        private bool _PersistUserChanges_set;

        private bool _PowerActionPending_set;

        private bool _PowerState_set;

        private bool _Protocol_set;

        private bool _ProvisioningType_set;

        private bool _PublishedApplication_set;

        private bool _PublishedName_set;

        private bool _PvdStage_set;

        private bool _RegistrationState_set;

        private bool _SecureIcaActive_set;

        private bool _SecureIcaRequired_set;

        private bool _SessionHidden_set;

        /// <summary>
        /// SessionId is int?, unlike the plain int Uid, so a null assignment is possible. It still
        /// raises the flag.
        /// </summary>
        private bool _SessionId_set;

        private bool _SessionState_set;

        private bool _SessionStateChangeTime_set;

        /// <summary>
        /// SessionUid is the only long-typed property. Its flag works like every other one: any
        /// assignment raises it, including null.
        /// </summary>
        private bool _SessionUid_set;

        private bool _SessionUserName_set;

        private bool _SessionUserSID_set;

        private bool _SID_set;

        private bool _SmartAccessTag_set;

        private bool _StartTime_set;

        private bool _SummaryState_set;

        private bool _Tag_set;

        private bool _WillShutdownAfterUse_set;

        private bool _ApplicationUid_set;

        /// <summary>
        /// Property holds a string array. The flag is raised on any assignment, including an empty
        /// array or null.
        /// </summary>
        private bool _Property_set;

        /// <summary>
        /// ReturnTotalRecordCount is a SwitchParameter. Assigning a switch that is not present
        /// still raises this flag, so the parameter is added with that not-present value instead of
        /// being left out.
        /// </summary>
        private bool _ReturnTotalRecordCount_set;

        /// <summary>
        /// MaxRecordCount and Skip are plain ints. As with Uid, assigning 0 raises the flag and
        /// sends 0, while leaving them untouched sends nothing.
        /// </summary>
        private bool _MaxRecordCount_set;

        private bool _Skip_set;

        /// <summary>
        /// SortBy and Filter are strings passed through unchanged. No parsing or validation of
        /// their text happens in this wrapper.
        /// </summary>
        private bool _SortBy_set;

        private bool _Filter_set;

        /// <summary>
        /// AdminAddress follows the same string rule. Once assigned, it is sent on every Command
        /// read afterwards, because the flag is never lowered.
        /// </summary>
        private bool _AdminAddress_set;

        /// <summary>
        /// BearerToken is another string flag. Like the others, it stays raised for the life of the
        /// instance.
        /// </summary>
        private bool _BearerToken_set;

        #endregion fields

        #region constructor
        /// <summary>
        /// Parameterless, so the wrapper can be created before any setting is known. All flags
        /// start false, so a fresh instance's Command carries no parameters.
        /// </summary>
        public GetBrokerDesktopCommandWrapper()
        {
            // Created eagerly because every property getter and setter dereferences this field.
            // Without it, the first property access would throw a NullReferenceException.
            _GetBrokerDesktopCommand = new GetBrokerDesktopCommand();
        }

        #endregion constructor

        #region properties

        /// <summary>
        /// Getter and setter both forward to the inner command. Because the inner object is
        /// private, these setters are the only way to store a value and raise its flag together.
        /// </summary>
        public int Uid
        {
            get
            {
                return _GetBrokerDesktopCommand.Uid;
            }
            set
            {
                _Uid_set = true;
                _GetBrokerDesktopCommand.Uid = value;
            }
        }

        /// <summary>
        /// Example: setting MachineName = "host01" raises the flag, and the next Command read adds
        /// a MachineName parameter carrying the value the getter then returns.
        /// </summary>
        public string MachineName
        {
            get
            {
                return _GetBrokerDesktopCommand.MachineName;
            }
            set
            {
                _MachineName_set = true;
                _GetBrokerDesktopCommand.MachineName = value;
            }
        }

        public string AgentVersion
        {
            get
            {
                return _GetBrokerDesktopCommand.AgentVersion;
            }
            set
            {
                _AgentVersion_set = true;
                _GetBrokerDesktopCommand.AgentVersion = value;
            }
        }

        public string ApplicationInUse
        {
            get
            {
                return _GetBrokerDesktopCommand.ApplicationInUse;
            }
            set
            {
                _ApplicationInUse_set = true;
                _GetBrokerDesktopCommand.ApplicationInUse = value;
            }
        }

        public string AssignedClientName
        {
            get
            {
                return _GetBrokerDesktopCommand.AssignedClientName;
            }
            set
            {
                _AssignedClientName_set = true;
                _GetBrokerDesktopCommand.AssignedClientName = value;
            }
        }

        public string AssignedIPAddress
        {
            get
            {
                return _GetBrokerDesktopCommand.AssignedIPAddress;
            }
            set
            {
                _AssignedIPAddress_set = true;
                _GetBrokerDesktopCommand.AssignedIPAddress = value;
            }
        }

        public string AssociatedUserFullName
        {
            get
            {
                return _GetBrokerDesktopCommand.AssociatedUserFullName;
            }
            set
            {
                _AssociatedUserFullName_set = true;
                _GetBrokerDesktopCommand.AssociatedUserFullName = value;
            }
        }

        public string AssociatedUserName
        {
            get
            {
                return _GetBrokerDesktopCommand.AssociatedUserName;
            }
            set
            {
                _AssociatedUserName_set = true;
                _GetBrokerDesktopCommand.AssociatedUserName = value;
            }
        }

        public string AssociatedUserUPN
        {
            get
            {
                return _GetBrokerDesktopCommand.AssociatedUserUPN;
            }
            set
            {
                _AssociatedUserUPN_set = true;
                _GetBrokerDesktopCommand.AssociatedUserUPN = value;
            }
        }

        /// <summary>
        /// A caller who wants this parameter left out must never assign it. Even assigning null
        /// puts it on the command.
        /// </summary>
        public bool? AutonomouslyBrokered
        {
            get
            {
                return _GetBrokerDesktopCommand.AutonomouslyBrokered;
            }
            set
            {
                _AutonomouslyBrokered_set = true;
                _GetBrokerDesktopCommand.AutonomouslyBrokered = value;
            }
        }

        public string CatalogName
        {
            get
            {
                return _GetBrokerDesktopCommand.CatalogName;
            }
            set
            {
                _CatalogName_set = true;
                _GetBrokerDesktopCommand.CatalogName = value;
            }
        }

        /// <summary>
        /// CatalogUid is an int, like Uid, so assigning 0 is sent as 0 and is not treated as "no
        /// filter".
        /// </summary>
        public int CatalogUid
        {
            get
            {
                return _GetBrokerDesktopCommand.CatalogUid;
            }
            set
            {
                _CatalogUid_set = true;
                _GetBrokerDesktopCommand.CatalogUid = value;
            }
        }

        public string ClientAddress
        {
            get
            {
                return _GetBrokerDesktopCommand.ClientAddress;
            }
            set
            {
                _ClientAddress_set = true;
                _GetBrokerDesktopCommand.ClientAddress = value;
            }
        }

        public string ClientName
        {
            get
            {
                return _GetBrokerDesktopCommand.ClientName;
            }
            set
            {
                _ClientName_set = true;
                _GetBrokerDesktopCommand.ClientName = value;
            }
        }

        public string ClientVersion
        {
            get
            {
                return _GetBrokerDesktopCommand.ClientVersion;
            }
            set
            {
                _ClientVersion_set = true;
                _GetBrokerDesktopCommand.ClientVersion = value;
            }
        }

        /// <summary>
        /// ColorDepth is a nullable enum. Its value reaches the parameter as that nullable type,
        /// and the wrapper performs no conversion.
        /// </summary>
        public ColorDepth? ColorDepth
        {
            get
            {
                return _GetBrokerDesktopCommand.ColorDepth;
            }
            set
            {
                _ColorDepth_set = true;
                _GetBrokerDesktopCommand.ColorDepth = value;
            }
        }

        public string ConnectedViaHostName
        {
            get
            {
                return _GetBrokerDesktopCommand.ConnectedViaHostName;
            }
            set
            {
                _ConnectedViaHostName_set = true;
                _GetBrokerDesktopCommand.ConnectedViaHostName = value;
            }
        }

        public string ConnectedViaIP
        {
            get
            {
                return _GetBrokerDesktopCommand.ConnectedViaIP;
            }
            set
            {
                _ConnectedViaIP_set = true;
                _GetBrokerDesktopCommand.ConnectedViaIP = value;
            }
        }

        public string ControllerDNSName
        {
            get
            {
                return _GetBrokerDesktopCommand.ControllerDNSName;
            }
            set
            {
                _ControllerDNSName_set = true;
                _GetBrokerDesktopCommand.ControllerDNSName = value;
            }
        }

        /// <summary>
        /// The getter always returns a DeliveryType value, never null, so whether the parameter
        /// appears depends only on the flag.
        /// </summary>
        public DeliveryType DeliveryType
        {
            get
            {
                return _GetBrokerDesktopCommand.DeliveryType;
            }
            set
            {
                _DeliveryType_set = true;
                _GetBrokerDesktopCommand.DeliveryType = value;
            }
        }

        public string Description
        {
            get
            {
                return _GetBrokerDesktopCommand.Description;
            }
            set
            {
                _Description_set = true;
                _GetBrokerDesktopCommand.Description = value;
            }
        }

        public string DesktopCondition
        {
            get
            {
                return _GetBrokerDesktopCommand.DesktopCondition;
            }
            set
            {
                _DesktopCondition_set = true;
                _GetBrokerDesktopCommand.DesktopCondition = value;
            }
        }

        public string DesktopGroupName
        {
            get
            {
                return _GetBrokerDesktopCommand.DesktopGroupName;
            }
            set
            {
                _DesktopGroupName_set = true;
                _GetBrokerDesktopCommand.DesktopGroupName = value;
            }
        }

        public int DesktopGroupUid
        {
            get
            {
                return _GetBrokerDesktopCommand.DesktopGroupUid;
            }
            set
            {
                _DesktopGroupUid_set = true;
                _GetBrokerDesktopCommand.DesktopGroupUid = value;
            }
        }

        /// <summary>
        /// DesktopKind is another non-nullable enum. An untouched instance still reports an enum
        /// value here, but no DesktopKind parameter is sent.
        /// </summary>
        public DesktopKind DesktopKind
        {
            get
            {
                return _GetBrokerDesktopCommand.DesktopKind;
            }
            set
            {
                _DesktopKind_set = true;
                _GetBrokerDesktopCommand.DesktopKind = value;
            }
        }

        public string DeviceId
        {
            get
            {
                return _GetBrokerDesktopCommand.DeviceId;
            }
            set
            {
                _DeviceId_set = true;
                _GetBrokerDesktopCommand.DeviceId = value;
            }
        }

        public string DNSName
        {
            get
            {
                return _GetBrokerDesktopCommand.DNSName;
            }
            set
            {
                _DNSName_set = true;
                _GetBrokerDesktopCommand.DNSName = value;
            }
        }

        /// <summary>
        /// FunctionalLevel is a nullable enum. Both a member and null count as an assignment.
        /// </summary>
        public FunctionalLevel? FunctionalLevel
        {
            get
            {
                return _GetBrokerDesktopCommand.FunctionalLevel;
            }
            set
            {
                _FunctionalLevel_set = true;
                _GetBrokerDesktopCommand.FunctionalLevel = value;
            }
        }

        public string HardwareId
        {
            get
            {
                return _GetBrokerDesktopCommand.HardwareId;
            }
            set
            {
                _HardwareId_set = true;
                _GetBrokerDesktopCommand.HardwareId = value;
            }
        }

        public string HostedMachineId
        {
            get
            {
                return _GetBrokerDesktopCommand.HostedMachineId;
            }
            set
            {
                _HostedMachineId_set = true;
                _GetBrokerDesktopCommand.HostedMachineId = value;
            }
        }

        public string HostedMachineName
        {
            get
            {
                return _GetBrokerDesktopCommand.HostedMachineName;
            }
            set
            {
                _HostedMachineName_set = true;
                _GetBrokerDesktopCommand.HostedMachineName = value;
            }
        }

        public string HostingServerName
        {
            get
            {
                return _GetBrokerDesktopCommand.HostingServerName;
            }
            set
            {
                _HostingServerName_set = true;
                _GetBrokerDesktopCommand.HostingServerName = value;
            }
        }

        public string HypervisorConnectionName
        {
            get
            {
                return _GetBrokerDesktopCommand.HypervisorConnectionName;
            }
            set
            {
                _HypervisorConnectionName_set = true;
                _GetBrokerDesktopCommand.HypervisorConnectionName = value;
            }
        }

        /// <summary>
        /// Unlike CatalogUid and DesktopGroupUid, this Uid-style property is nullable, so it can be
        /// assigned null and still be sent.
        /// </summary>
        public int? HypervisorConnectionUid
        {
            get
            {
                return _GetBrokerDesktopCommand.HypervisorConnectionUid;
            }
            set
            {
                _HypervisorConnectionUid_set = true;
                _GetBrokerDesktopCommand.HypervisorConnectionUid = value;
            }
        }

        public int? IconUid
        {
            get
            {
                return _GetBrokerDesktopCommand.IconUid;
            }
            set
            {
                _IconUid_set = true;
                _GetBrokerDesktopCommand.IconUid = value;
            }
        }

        public bool? ImageOutOfDate
        {
            get
            {
                return _GetBrokerDesktopCommand.ImageOutOfDate;
            }
            set
            {
                _ImageOutOfDate_set = true;
                _GetBrokerDesktopCommand.ImageOutOfDate = value;
            }
        }

        /// <summary>
        /// An explicit false here is sent as InMaintenanceMode=false, which differs from leaving it
        /// untouched, where no such parameter appears.
        /// </summary>
        public bool InMaintenanceMode
        {
            get
            {
                return _GetBrokerDesktopCommand.InMaintenanceMode;
            }
            set
            {
                _InMaintenanceMode_set = true;
                _GetBrokerDesktopCommand.InMaintenanceMode = value;
            }
        }

        public string IPAddress
        {
            get
            {
                return _GetBrokerDesktopCommand.IPAddress;
            }
            set
            {
                _IPAddress_set = true;
                _GetBrokerDesktopCommand.IPAddress = value;
            }
        }

        public bool IsAssigned
        {
            get
            {
                return _GetBrokerDesktopCommand.IsAssigned;
            }
            set
            {
                _IsAssigned_set = true;
                _GetBrokerDesktopCommand.IsAssigned = value;
            }
        }

        public bool IsPhysical
        {
            get
            {
                return _GetBrokerDesktopCommand.IsPhysical;
            }
            set
            {
                _IsPhysical_set = true;
                _GetBrokerDesktopCommand.IsPhysical = value;
            }
        }

        public ConnectionFailureReason LastConnectionFailure
        {
            get
            {
                return _GetBrokerDesktopCommand.LastConnectionFailure;
            }
            set
            {
                _LastConnectionFailure_set = true;
                _GetBrokerDesktopCommand.LastConnectionFailure = value;
            }
        }

        /// <summary>
        /// DateTime? values pass to the parameter as they are. The wrapper does no time-zone or
        /// format handling.
        /// </summary>
        public System.DateTime? LastConnectionTime
        {
            get
            {
                return _GetBrokerDesktopCommand.LastConnectionTime;
            }
            set
            {
                _LastConnectionTime_set = true;
                _GetBrokerDesktopCommand.LastConnectionTime = value;
            }
        }

        public string LastConnectionUser
        {
            get
            {
                return _GetBrokerDesktopCommand.LastConnectionUser;
            }
            set
            {
                _LastConnectionUser_set = true;
                _GetBrokerDesktopCommand.LastConnectionUser = value;
            }
        }

        /// <summary>
        /// LastDeregistrationReason is a nullable enum. Null, like any member, raises the flag.
        /// </summary>
        public DeregistrationReason? LastDeregistrationReason
        {
            get
            {
                return _GetBrokerDesktopCommand.LastDeregistrationReason;
            }
            set
            {
                _LastDeregistrationReason_set = true;
                _GetBrokerDesktopCommand.LastDeregistrationReason = value;
            }
        }

        public System.DateTime? LastDeregistrationTime
        {
            get
            {
                return _GetBrokerDesktopCommand.LastDeregistrationTime;
            }
            set
            {
                _LastDeregistrationTime_set = true;
                _GetBrokerDesktopCommand.LastDeregistrationTime = value;
            }
        }

        public string LastErrorReason
        {
            get
            {
                return _GetBrokerDesktopCommand.LastErrorReason;
            }
            set
            {
                _LastErrorReason_set = true;
                _GetBrokerDesktopCommand.LastErrorReason = value;
            }
        }

        public System.DateTime? LastErrorTime
        {
            get
            {
                return _GetBrokerDesktopCommand.LastErrorTime;
            }
            set
            {
                _LastErrorTime_set = true;
                _GetBrokerDesktopCommand.LastErrorTime = value;
            }
        }

        public System.DateTime? LastHostingUpdateTime
        {
            get
            {
                return _GetBrokerDesktopCommand.LastHostingUpdateTime;
            }
            set
            {
                _LastHostingUpdateTime_set = true;
                _GetBrokerDesktopCommand.LastHostingUpdateTime = value;
            }
        }

        public string LaunchedViaHostName
        {
            get
            {
                return _GetBrokerDesktopCommand.LaunchedViaHostName;
            }
            set
            {
                _LaunchedViaHostName_set = true;
                _GetBrokerDesktopCommand.LaunchedViaHostName = value;
            }
        }

        public string LaunchedViaIP
        {
            get
            {
                return _GetBrokerDesktopCommand.LaunchedViaIP;
            }
            set
            {
                _LaunchedViaIP_set = true;
                _GetBrokerDesktopCommand.LaunchedViaIP = value;
            }
        }

        public MachineInternalState MachineInternalState
        {
            get
            {
                return _GetBrokerDesktopCommand.MachineInternalState;
            }
            set
            {
                _MachineInternalState_set = true;
                _GetBrokerDesktopCommand.MachineInternalState = value;
            }
        }

        /// <summary>
        /// MachineUid is a plain int, so 0 is a real filter value once assigned.
        /// </summary>
        public int MachineUid
        {
            get
            {
                return _GetBrokerDesktopCommand.MachineUid;
            }
            set
            {
                _MachineUid_set = true;
                _GetBrokerDesktopCommand.MachineUid = value;
            }
        }

        public string OSType
        {
            get
            {
                return _GetBrokerDesktopCommand.OSType;
            }
            set
            {
                _OSType_set = true;
                _GetBrokerDesktopCommand.OSType = value;
            }
        }

        public string OSVersion
        {
            get
            {
                return _GetBrokerDesktopCommand.OSVersion;
            }
            set
            {
                _OSVersion_set = true;
                _GetBrokerDesktopCommand.OSVersion = value;
            }
        }

        /// <summary>
        /// PersistUserChanges is a non-nullable enum whose getter always yields a value. Inclusion
        /// depends only on the flag.
        /// </summary>
        public PersistUserChanges PersistUserChanges
        {
            get
            {
                return _GetBrokerDesktopCommand.PersistUserChanges;
            }
            set
            {
                _PersistUserChanges_set = true;
                _GetBrokerDesktopCommand.PersistUserChanges = value;
            }
        }

        /// <summary>
        /// PowerActionPending is a plain bool, so false is sent only after an explicit assignment.
        /// </summary>
        public bool PowerActionPending
        {
            get
            {
                return _GetBrokerDesktopCommand.PowerActionPending;
            }
            set
            {
                _PowerActionPending_set = true;
                _GetBrokerDesktopCommand.PowerActionPending = value;
            }
        }

        public PowerState PowerState
        {
            get
            {
                return _GetBrokerDesktopCommand.PowerState;
            }
            set
            {
                _PowerState_set = true;
                _GetBrokerDesktopCommand.PowerState = value;
            }
        }

        public string Protocol
        {
            get
            {
                return _GetBrokerDesktopCommand.Protocol;
            }
            set
            {
                _Protocol_set = true;
                _GetBrokerDesktopCommand.Protocol = value;
            }
        }

        public ProvisioningType ProvisioningType
        {
            get
            {
                return _GetBrokerDesktopCommand.ProvisioningType;
            }
            set
            {
                _ProvisioningType_set = true;
                _GetBrokerDesktopCommand.ProvisioningType = value;
            }
        }

        public string PublishedApplication
        {
            get
            {
                return _GetBrokerDesktopCommand.PublishedApplication;
            }
            set
            {
                _PublishedApplication_set = true;
                _GetBrokerDesktopCommand.PublishedApplication = value;
            }
        }

        public string PublishedName
        {
            get
            {
                return _GetBrokerDesktopCommand.PublishedName;
            }
            set
            {
                _PublishedName_set = true;
                _GetBrokerDesktopCommand.PublishedName = value;
            }
        }

        public PvdStage PvdStage
        {
            get
            {
                return _GetBrokerDesktopCommand.PvdStage;
            }
            set
            {
                _PvdStage_set = true;
                _GetBrokerDesktopCommand.PvdStage = value;
            }
        }

        public RegistrationState RegistrationState
        {
            get
            {
                return _GetBrokerDesktopCommand.RegistrationState;
            }
            set
            {
                _RegistrationState_set = true;
                _GetBrokerDesktopCommand.RegistrationState = value;
            }
        }

        /// <summary>
        /// SecureIcaActive and SecureIcaRequired are both bool?. Each keeps its own flag, so
        /// setting one never adds the other.
        /// </summary>
        public bool? SecureIcaActive
        {
            get
            {
                return _GetBrokerDesktopCommand.SecureIcaActive;
            }
            set
            {
                _SecureIcaActive_set = true;
                _GetBrokerDesktopCommand.SecureIcaActive = value;
            }
        }

        public bool? SecureIcaRequired
        {
            get
            {
                return _GetBrokerDesktopCommand.SecureIcaRequired;
            }
            set
            {
                _SecureIcaRequired_set = true;
                _GetBrokerDesktopCommand.SecureIcaRequired = value;
            }
        }

        public bool? SessionHidden
        {
            get
            {
                return _GetBrokerDesktopCommand.SessionHidden;
            }
            set
            {
                _SessionHidden_set = true;
                _GetBrokerDesktopCommand.SessionHidden = value;
            }
        }

        /// <summary>
        /// SessionId is int?, so both a number and null raise its flag.
        /// </summary>
        public int? SessionId
        {
            get
            {
                return _GetBrokerDesktopCommand.SessionId;
            }
            set
            {
                _SessionId_set = true;
                _GetBrokerDesktopCommand.SessionId = value;
            }
        }

        /// <summary>
        /// The type is written in full because both imported namespaces define a type named
        /// SessionState: System.Management.Automation has one and Citrix.Broker.Admin.SDK has one.
        /// The simple name would be ambiguous and would not compile.
        /// </summary>
        public Citrix.Broker.Admin.SDK.SessionState? SessionState
        {
            get
            {
                return _GetBrokerDesktopCommand.SessionState;
            }
            set
            {
                _SessionState_set = true;
                _GetBrokerDesktopCommand.SessionState = value;
            }
        }

        public System.DateTime? SessionStateChangeTime
        {
            get
            {
                return _GetBrokerDesktopCommand.SessionStateChangeTime;
            }
            set
            {
                _SessionStateChangeTime_set = true;
                _GetBrokerDesktopCommand.SessionStateChangeTime = value;
            }
        }

        /// <summary>
        /// SessionUid is the only long? property. Values pass through without narrowing to int.
        /// </summary>
        public long? SessionUid
        {
            get
            {
                return _GetBrokerDesktopCommand.SessionUid;
            }
            set
            {
                _SessionUid_set = true;
                _GetBrokerDesktopCommand.SessionUid = value;
            }
        }

        public string SessionUserName
        {
            get
            {
                return _GetBrokerDesktopCommand.SessionUserName;
            }
            set
            {
                _SessionUserName_set = true;
                _GetBrokerDesktopCommand.SessionUserName = value;
            }
        }

        public string SessionUserSID
        {
            get
            {
                return _GetBrokerDesktopCommand.SessionUserSID;
            }
            set
            {
                _SessionUserSID_set = true;
                _GetBrokerDesktopCommand.SessionUserSID = value;
            }
        }

        public string SID
        {
            get
            {
                return _GetBrokerDesktopCommand.SID;
            }
            set
            {
                _SID_set = true;
                _GetBrokerDesktopCommand.SID = value;
            }
        }

        public string SmartAccessTag
        {
            get
            {
                return _GetBrokerDesktopCommand.SmartAccessTag;
            }
            set
            {
                _SmartAccessTag_set = true;
                _GetBrokerDesktopCommand.SmartAccessTag = value;
            }
        }

        public System.DateTime? StartTime
        {
            get
            {
                return _GetBrokerDesktopCommand.StartTime;
            }
            set
            {
                _StartTime_set = true;
                _GetBrokerDesktopCommand.StartTime = value;
            }
        }

        public DesktopSummaryState SummaryState
        {
            get
            {
                return _GetBrokerDesktopCommand.SummaryState;
            }
            set
            {
                _SummaryState_set = true;
                _GetBrokerDesktopCommand.SummaryState = value;
            }
        }

        public string Tag
        {
            get
            {
                return _GetBrokerDesktopCommand.Tag;
            }
            set
            {
                _Tag_set = true;
                _GetBrokerDesktopCommand.Tag = value;
            }
        }

        /// <summary>
        /// WillShutdownAfterUse is a plain bool. Its flag is what lets an explicit false reach the
        /// command.
        /// </summary>
        public bool WillShutdownAfterUse
        {
            get
            {
                return _GetBrokerDesktopCommand.WillShutdownAfterUse;
            }
            set
            {
                _WillShutdownAfterUse_set = true;
                _GetBrokerDesktopCommand.WillShutdownAfterUse = value;
            }
        }

        /// <summary>
        /// ApplicationUid is a plain int, so assigning 0 still adds an ApplicationUid parameter
        /// with value 0.
        /// </summary>
        public int ApplicationUid
        {
            get
            {
                return _GetBrokerDesktopCommand.ApplicationUid;
            }
            set
            {
                _ApplicationUid_set = true;
                _GetBrokerDesktopCommand.ApplicationUid = value;
            }
        }

        /// <summary>
        /// Property is a string array. Command adds the array as one parameter value, not one
        /// parameter per element.
        /// </summary>
        public string[] Property
        {
            get
            {
                return _GetBrokerDesktopCommand.Property;
            }
            set
            {
                _Property_set = true;
                _GetBrokerDesktopCommand.Property = value;
            }
        }

        /// <summary>
        /// SwitchParameter converts implicitly from bool, so both ReturnTotalRecordCount = true and
        /// = false compile, and either one raises the flag.
        /// </summary>
        public SwitchParameter ReturnTotalRecordCount
        {
            get
            {
                return _GetBrokerDesktopCommand.ReturnTotalRecordCount;
            }
            set
            {
                _ReturnTotalRecordCount_set = true;
                _GetBrokerDesktopCommand.ReturnTotalRecordCount = value;
            }
        }

        /// <summary>
        /// Example: MaxRecordCount = 50 adds MaxRecordCount=50. MaxRecordCount = 0 adds
        /// MaxRecordCount=0, and leaving it untouched adds nothing.
        /// </summary>
        public int MaxRecordCount
        {
            get
            {
                return _GetBrokerDesktopCommand.MaxRecordCount;
            }
            set
            {
                _MaxRecordCount_set = true;
                _GetBrokerDesktopCommand.MaxRecordCount = value;
            }
        }

        /// <summary>
        /// Skip follows the same int rule. Assigning 0 is still an assignment and is sent.
        /// </summary>
        public int Skip
        {
            get
            {
                return _GetBrokerDesktopCommand.Skip;
            }
            set
            {
                _Skip_set = true;
                _GetBrokerDesktopCommand.Skip = value;
            }
        }

        /// <summary>
        /// SortBy text goes to the command unchanged. Any checking of its content happens outside
        /// this wrapper.
        /// </summary>
        public string SortBy
        {
            get
            {
                return _GetBrokerDesktopCommand.SortBy;
            }
            set
            {
                _SortBy_set = true;
                _GetBrokerDesktopCommand.SortBy = value;
            }
        }

        /// <summary>
        /// Filter is a string passed through as is. Setting it to null still adds a Filter
        /// parameter.
        /// </summary>
        public string Filter
        {
            get
            {
                return _GetBrokerDesktopCommand.Filter;
            }
            set
            {
                _Filter_set = true;
                _GetBrokerDesktopCommand.Filter = value;
            }
        }

        /// <summary>
        /// AdminAddress is handled like every other string here. It is added by name only after its
        /// setter has run.
        /// </summary>
        public string AdminAddress
        {
            get
            {
                return _GetBrokerDesktopCommand.AdminAddress;
            }
            set
            {
                _AdminAddress_set = true;
                _GetBrokerDesktopCommand.AdminAddress = value;
            }
        }

        /// <summary>
        /// BearerToken becomes an ordinary named parameter on each Command read after it is
        /// assigned.
        /// </summary>
        public string BearerToken
        {
            get
            {
                return _GetBrokerDesktopCommand.BearerToken;
            }
            set
            {
                _BearerToken_set = true;
                _GetBrokerDesktopCommand.BearerToken = value;
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Delegates entirely to the ConvertToCollection&lt;T&gt; extension. It reads no flags or
        /// values, so it returns the same result whether or not any property was set.
        /// </summary>
        public Collection<T> ConvertResult(Collection<PSObject> psObjects)
        {
            return psObjects.ConvertToCollection<T>();
        }
        #endregion methods

        #region ICommandWrapper Properties

        /// <summary>
        /// Rebuilt on every read. Each get creates a new Command, checks every flag in a fixed
        /// order and adds one named parameter per raised flag. A Command obtained earlier keeps the
        /// parameters it had when built; properties assigned afterwards appear only in Commands
        /// read later.
        /// </summary>
        public Command Command
        {
            get
            {
                // The cmdlet name is the only fixed input. With no flags raised, the result is a
                // bare Get-BrokerDesktop with an empty parameter list.
                var command = new Command("Get-BrokerDesktop");
                // Example: on a new wrapper, after Uid = 0 and MaxRecordCount = 50, only this
                // check and the MaxRecordCount check pass. The command then carries Uid=0 followed
                // by MaxRecordCount=50, in that order.
                if(_Uid_set)
                {
                    // The value is read through this.Uid, which reads the inner object when
                    // Command is read, not when the setter ran. A later reassignment therefore
                    // shows up in the next Command.
                    command.Parameters.Add("Uid", this.Uid);
                }

                if(_MachineName_set)
                {
                    command.Parameters.Add("MachineName", this.MachineName);
                }

                if(_AgentVersion_set)
                {
                    command.Parameters.Add("AgentVersion", this.AgentVersion);
                }

                if(_ApplicationInUse_set)
                {
                    command.Parameters.Add("ApplicationInUse", this.ApplicationInUse);
                }

                if(_AssignedClientName_set)
                {
                    command.Parameters.Add("AssignedClientName", this.AssignedClientName);
                }

                if(_AssignedIPAddress_set)
                {
                    command.Parameters.Add("AssignedIPAddress", this.AssignedIPAddress);
                }

                if(_AssociatedUserFullName_set)
                {
                    command.Parameters.Add("AssociatedUserFullName", this.AssociatedUserFullName);
                }

                if(_AssociatedUserName_set)
                {
                    command.Parameters.Add("AssociatedUserName", this.AssociatedUserName);
                }

                if(_AssociatedUserUPN_set)
                {
                    command.Parameters.Add("AssociatedUserUPN", this.AssociatedUserUPN);
                }

                // If AutonomouslyBrokered was assigned null, Add is called with a null value and
                // the parameter is still added by name.
                if(_AutonomouslyBrokered_set)
                {
                    command.Parameters.Add("AutonomouslyBrokered", this.AutonomouslyBrokered);
                }

                if(_CatalogName_set)
                {
                    command.Parameters.Add("CatalogName", this.CatalogName);
                }

                // Each check is independent. Setting both CatalogName and CatalogUid adds both
                // parameters, with no check here for combinations.
                if(_CatalogUid_set)
                {
                    command.Parameters.Add("CatalogUid", this.CatalogUid);
                }

                if(_ClientAddress_set)
                {
                    command.Parameters.Add("ClientAddress", this.ClientAddress);
                }

                if(_ClientName_set)
                {
                    command.Parameters.Add("ClientName", this.ClientName);
                }

                if(_ClientVersion_set)
                {
                    command.Parameters.Add("ClientVersion", this.ClientVersion);
                }

                if(_ColorDepth_set)
                {
                    // The nullable enum is passed as a boxed value and is not turned into text at
                    // this point.
                    command.Parameters.Add("ColorDepth", this.ColorDepth);
                }

                if(_ConnectedViaHostName_set)
                {
                    command.Parameters.Add("ConnectedViaHostName", this.ConnectedViaHostName);
                }

                if(_ConnectedViaIP_set)
                {
                    command.Parameters.Add("ConnectedViaIP", this.ConnectedViaIP);
                }

                if(_ControllerDNSName_set)
                {
                    command.Parameters.Add("ControllerDNSName", this.ControllerDNSName);
                }

                if(_DeliveryType_set)
                {
                    // DeliveryType is added as its enum value; no string conversion happens in the
                    // wrapper.
                    command.Parameters.Add("DeliveryType", this.DeliveryType);
                }

                if(_Description_set)
                {
                    command.Parameters.Add("Description", this.Description);
                }

                if(_DesktopCondition_set)
                {
                    command.Parameters.Add("DesktopCondition", this.DesktopCondition);
                }

                if(_DesktopGroupName_set)
                {
                    command.Parameters.Add("DesktopGroupName", this.DesktopGroupName);
                }

                if(_DesktopGroupUid_set)
                {
                    command.Parameters.Add("DesktopGroupUid", this.DesktopGroupUid);
                }

                if(_DesktopKind_set)
                {
                    command.Parameters.Add("DesktopKind", this.DesktopKind);
                }

                if(_DeviceId_set)
                {
                    command.Parameters.Add("DeviceId", this.DeviceId);
                }

                if(_DNSName_set)
                {
                    command.Parameters.Add("DNSName", this.DNSName);
                }

                if(_FunctionalLevel_set)
                {
                    command.Parameters.Add("FunctionalLevel", this.FunctionalLevel);
                }

                if(_HardwareId_set)
                {
                    command.Parameters.Add("HardwareId", this.HardwareId);
                }

                if(_HostedMachineId_set)
                {
                    command.Parameters.Add("HostedMachineId", this.HostedMachineId);
                }

                if(_HostedMachineName_set)
                {
                    command.Parameters.Add("HostedMachineName", this.HostedMachineName);
                }

                if(_HostingServerName_set)
                {
                    command.Parameters.Add("HostingServerName", this.HostingServerName);
                }

                if(_HypervisorConnectionName_set)
                {
                    command.Parameters.Add("HypervisorConnectionName", this.HypervisorConnectionName);
                }

                if(_HypervisorConnectionUid_set)
                {
                    command.Parameters.Add("HypervisorConnectionUid", this.HypervisorConnectionUid);
                }

                if(_IconUid_set)
                {
                    command.Parameters.Add("IconUid", this.IconUid);
                }

                if(_ImageOutOfDate_set)
                {
                    command.Parameters.Add("ImageOutOfDate", this.ImageOutOfDate);
                }

                if(_InMaintenanceMode_set)
                {
                    // A false InMaintenanceMode is added as an ordinary bool value under that
                    // name, not as a switch that is present or absent.
                    command.Parameters.Add("InMaintenanceMode", this.InMaintenanceMode);
                }

                if(_IPAddress_set)
                {
                    command.Parameters.Add("IPAddress", this.IPAddress);
                }

                if(_IsAssigned_set)
                {
                    command.Parameters.Add("IsAssigned", this.IsAssigned);
                }

                if(_IsPhysical_set)
                {
                    command.Parameters.Add("IsPhysical", this.IsPhysical);
                }

                if(_LastConnectionFailure_set)
                {
                    command.Parameters.Add("LastConnectionFailure", this.LastConnectionFailure);
                }

                if(_LastConnectionTime_set)
                {
                    // A DateTime? is handed to Add as it is. A null assignment therefore produces
                    // a LastConnectionTime parameter with no value.
                    command.Parameters.Add("LastConnectionTime", this.LastConnectionTime);
                }

                if(_LastConnectionUser_set)
                {
                    command.Parameters.Add("LastConnectionUser", this.LastConnectionUser);
                }

                if(_LastDeregistrationReason_set)
                {
                    command.Parameters.Add("LastDeregistrationReason", this.LastDeregistrationReason);
                }

                if(_LastDeregistrationTime_set)
                {
                    command.Parameters.Add("LastDeregistrationTime", this.LastDeregistrationTime);
                }

                if(_LastErrorReason_set)
                {
                    command.Parameters.Add("LastErrorReason", this.LastErrorReason);
                }

                if(_LastErrorTime_set)
                {
                    command.Parameters.Add("LastErrorTime", this.LastErrorTime);
                }

                if(_LastHostingUpdateTime_set)
                {
                    command.Parameters.Add("LastHostingUpdateTime", this.LastHostingUpdateTime);
                }

                if(_LaunchedViaHostName_set)
                {
                    command.Parameters.Add("LaunchedViaHostName", this.LaunchedViaHostName);
                }

                if(_LaunchedViaIP_set)
                {
                    command.Parameters.Add("LaunchedViaIP", this.LaunchedViaIP);
                }

                if(_MachineInternalState_set)
                {
                    // MachineInternalState is a non-nullable enum. It is added only when its flag
                    // is raised, even though the getter always has a value.
                    command.Parameters.Add("MachineInternalState", this.MachineInternalState);
                }

                if(_MachineUid_set)
                {
                    command.Parameters.Add("MachineUid", this.MachineUid);
                }

                if(_OSType_set)
                {
                    command.Parameters.Add("OSType", this.OSType);
                }

                if(_OSVersion_set)
                {
                    command.Parameters.Add("OSVersion", this.OSVersion);
                }

                if(_PersistUserChanges_set)
                {
                    command.Parameters.Add("PersistUserChanges", this.PersistUserChanges);
                }

                if(_PowerActionPending_set)
                {
                    command.Parameters.Add("PowerActionPending", this.PowerActionPending);
                }

                if(_PowerState_set)
                {
                    command.Parameters.Add("PowerState", this.PowerState);
                }

                if(_Protocol_set)
                {
                    command.Parameters.Add("Protocol", this.Protocol);
                }

                if(_ProvisioningType_set)
                {
                    command.Parameters.Add("ProvisioningType", this.ProvisioningType);
                }

                if(_PublishedApplication_set)
                {
                    command.Parameters.Add("PublishedApplication", this.PublishedApplication);
                }

                if(_PublishedName_set)
                {
                    command.Parameters.Add("PublishedName", this.PublishedName);
                }

                if(_PvdStage_set)
                {
                    command.Parameters.Add("PvdStage", this.PvdStage);
                }

                if(_RegistrationState_set)
                {
                    command.Parameters.Add("RegistrationState", this.RegistrationState);
                }

                if(_SecureIcaActive_set)
                {
                    command.Parameters.Add("SecureIcaActive", this.SecureIcaActive);
                }

                if(_SecureIcaRequired_set)
                {
                    command.Parameters.Add("SecureIcaRequired", this.SecureIcaRequired);
                }

                if(_SessionHidden_set)
                {
                    command.Parameters.Add("SessionHidden", this.SessionHidden);
                }

                if(_SessionId_set)
                {
                    command.Parameters.Add("SessionId", this.SessionId);
                }

                if(_SessionState_set)
                {
                    // The value's type here is the nullable SDK enum, which is why the property
                    // declaration qualifies its namespace.
                    command.Parameters.Add("SessionState", this.SessionState);
                }

                if(_SessionStateChangeTime_set)
                {
                    command.Parameters.Add("SessionStateChangeTime", this.SessionStateChangeTime);
                }

                if(_SessionUid_set)
                {
                    // The long? value goes in unchanged; no narrowing to int happens on the way to
                    // the parameter.
                    command.Parameters.Add("SessionUid", this.SessionUid);
                }

                if(_SessionUserName_set)
                {
                    command.Parameters.Add("SessionUserName", this.SessionUserName);
                }

                if(_SessionUserSID_set)
                {
                    command.Parameters.Add("SessionUserSID", this.SessionUserSID);
                }

                if(_SID_set)
                {
                    command.Parameters.Add("SID", this.SID);
                }

                if(_SmartAccessTag_set)
                {
                    command.Parameters.Add("SmartAccessTag", this.SmartAccessTag);
                }

                if(_StartTime_set)
                {
                    command.Parameters.Add("StartTime", this.StartTime);
                }

                if(_SummaryState_set)
                {
                    command.Parameters.Add("SummaryState", this.SummaryState);
                }

                if(_Tag_set)
                {
                    command.Parameters.Add("Tag", this.Tag);
                }

                if(_WillShutdownAfterUse_set)
                {
                    command.Parameters.Add("WillShutdownAfterUse", this.WillShutdownAfterUse);
                }

                if(_ApplicationUid_set)
                {
                    command.Parameters.Add("ApplicationUid", this.ApplicationUid);
                }

                if(_Property_set)
                {
                    // The whole string array becomes the value of a single Property parameter.
                    command.Parameters.Add("Property", this.Property);
                }

                if(_ReturnTotalRecordCount_set)
                {
                    // Added as a SwitchParameter object. A not-present switch is still added by
                    // name, carrying that not-present value.
                    command.Parameters.Add("ReturnTotalRecordCount", this.ReturnTotalRecordCount);
                }

                if(_MaxRecordCount_set)
                {
                    // Checked after Property and ReturnTotalRecordCount, so when several of these
                    // are set they appear in that order in the parameter list.
                    command.Parameters.Add("MaxRecordCount", this.MaxRecordCount);
                }

                if(_Skip_set)
                {
                    // Skip = 0 adds Skip=0. Only an untouched Skip is left out.
                    command.Parameters.Add("Skip", this.Skip);
                }

                if(_SortBy_set)
                {
                    command.Parameters.Add("SortBy", this.SortBy);
                }

                if(_Filter_set)
                {
                    // Filter is added with the same null-tolerant pattern as the other strings. A
                    // null assignment still produces the parameter.
                    command.Parameters.Add("Filter", this.Filter);
                }

                if(_AdminAddress_set)
                {
                    // AdminAddress is added near the end of the list, after all query filters,
                    // because the checks run in declaration order.
                    command.Parameters.Add("AdminAddress", this.AdminAddress);
                }

                if(_BearerToken_set)
                {
                    // BearerToken is the last check, so when it is set it is the final entry in
                    // the Command's Parameters.
                    command.Parameters.Add("BearerToken", this.BearerToken);
                }

                // The wrapper keeps no reference to the returned Command, so changes a caller
                // makes to it never flow back into the flags or values.
                return command;
            }
        }

        #endregion ICommandWrapper Properties
    }
}
