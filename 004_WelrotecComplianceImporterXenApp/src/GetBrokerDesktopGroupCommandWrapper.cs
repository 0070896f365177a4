/*
 * Builds a PowerShell invocation of the Get-BrokerDesktopGroup cmdlet from values set on typed
 * properties, and converts its output to a collection of T. The wrapped SDK command object acts
 * only as storage: each property reads and writes straight through to it. Beside it, one private
 * flag per property records whether the setter ever ran. Reading Command turns the flagged
 * properties, and only those, into named parameters on a new Runspaces Command. After the caller
 * runs that command, the returned PSObjects are passed to ConvertResult.
 */
using System;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
namespace Welrotec.Compliance.Importer.XenAppAgent {
/// <summary>
/// Generic wrapper for one cmdlet. T is the element type that ConvertResult produces from the
/// cmdlet's PSObject output. Usage has two steps: set any subset of properties, then read Command.
/// After execution, pass the results through ConvertResult.
/// </summary>
public class GetBrokerDesktopGroupCommandWrapper<T> : ICommandWrapper<T> {
/// <summary>
/// Backing store for every parameter value. It is created once in the constructor and never
/// replaced, so all getters and setters share this single instance. Nothing in this class runs it
/// as a cmdlet.
/// </summary>
private Citrix.Broker.Admin.SDK.GetBrokerDesktopGroupCommand _GetBrokerDesktopGroupCommand;
/// <summary>
/// Each _set flag starts false and turns true the first time its setter runs. No code here resets
/// it. After Uid is assigned once, every later read of Command includes Uid, even if it was set
/// back to 0.
/// </summary>
private bool _Uid_set;
private bool _Name_set;
private bool _AppDisk_set;
private bool _AutomaticPowerOnForAssigned_set;
private bool _AutomaticPowerOnForAssignedDuringPeak_set;
private bool _ColorDepth_set;
private bool _DeliveryType_set;
private bool _Description_set;
private bool _DesktopKind_set;
private bool _Enabled_set;
private bool _InMaintenanceMode_set;
private bool _IsRemotePC_set;
private bool _LicenseModel_set;
private bool _Metadata_set;
private bool _MinimumFunctionalLevel_set;
private bool _OffPeakBufferSizePercent_set;
private bool _OffPeakDisconnectAction_set;
private bool _OffPeakDisconnectTimeout_set;
private bool _OffPeakExtendedDisconnectAction_set;
private bool _OffPeakExtendedDisconnectTimeout_set;
private bool _OffPeakLogOffAction_set;
private bool _OffPeakLogOffTimeout_set;
private bool _PeakBufferSizePercent_set;
private bool _PeakDisconnectAction_set;
private bool _PeakDisconnectTimeout_set;
private bool _PeakExtendedDisconnectAction_set;
private bool _PeakExtendedDisconnectTimeout_set;
private bool _PeakLogOffAction_set;
private bool _PeakLogOffTimeout_set;
private bool _ProductCode_set;
private bool _PublishedName_set;
private bool _ReuseMachinesWithoutShutdownInOutage_set;
private bool _ScopeId_set;
private bool _ScopeName_set;
private bool _SecureIcaRequired_set;
private bool _SessionSupport_set;
private bool _SettlementPeriodBeforeAutoShutdown_set;
private bool _SettlementPeriodBeforeUse_set;
private bool _ShutdownDesktopsAfterUse_set;
private bool _Tag_set;
private bool _TenantId_set;
private bool _TimeZone_set;
private bool _TotalApplicationGroups_set;
private bool _TotalApplications_set;
private bool _TurnOnAddedMachine_set;
private bool _UUID_set;
private bool _ApplicationGroupUid_set;
private bool _ApplicationUid_set;
private bool _TagUid_set;
private bool _PowerTimeSchemeUid_set;
private bool _MachineConfigurationUid_set;
private bool _RemotePCCatalogUid_set;
private bool _Property_set;
private bool _ReturnTotalRecordCount_set;
private bool _MaxRecordCount_set;
private bool _Skip_set;
private bool _SortBy_set;
private bool _Filter_set;
private bool _AdminAddress_set;
private bool _BearerToken_set;
/// <summary>
/// The only constructor, so the backing command always exists before any property access. A wrapper
/// reused for a second query keeps the flags from the first, so a new query needs a new instance.
/// </summary>
public GetBrokerDesktopGroupCommandWrapper() {
_GetBrokerDesktopGroupCommand = new Citrix.Broker.Admin.SDK.GetBrokerDesktopGroupCommand();
}
/// <summary>
/// The flag matters because the int getter returns 0 both when Uid was never set and when it was
/// set to 0. If Uid is never assigned, Command gets no Uid parameter. After Uid = 0, Command gets
/// Uid with value 0.
/// </summary>
public int Uid { 
get {
return _GetBrokerDesktopGroupCommand.Uid;
} 
set {
_Uid_set = true;
_GetBrokerDesktopGroupCommand.Uid = value;
}
}
/// <summary>
/// Assigning null still sets the flag, so Command then adds a Name parameter with a null value
/// instead of leaving it out.
/// </summary>
public string Name { 
get {
return _GetBrokerDesktopGroupCommand.Name;
} 
set {
_Name_set = true;
_GetBrokerDesktopGroupCommand.Name = value;
}
}
/// <summary>
/// A Guid cannot be null. Without the flag, an unset AppDisk and one set to Guid.Empty would look
/// the same.
/// </summary>
public System.Guid AppDisk { 
get {
return _GetBrokerDesktopGroupCommand.AppDisk;
} 
set {
_AppDisk_set = true;
_GetBrokerDesktopGroupCommand.AppDisk = value;
}
}
/// <summary>
/// For bool properties, setting false is a real choice: after AutomaticPowerOnForAssigned = false,
/// Command adds that parameter with value false. If the property is never set, the parameter is
/// absent altogether.
/// </summary>
public bool AutomaticPowerOnForAssigned { 
get {
return _GetBrokerDesktopGroupCommand.AutomaticPowerOnForAssigned;
} 
set {
_AutomaticPowerOnForAssigned_set = true;
_GetBrokerDesktopGroupCommand.AutomaticPowerOnForAssigned = value;
}
}
public bool AutomaticPowerOnForAssignedDuringPeak { 
get {
return _GetBrokerDesktopGroupCommand.AutomaticPowerOnForAssignedDuringPeak;
} 
set {
_AutomaticPowerOnForAssignedDuringPeak_set = true;
_GetBrokerDesktopGroupCommand.AutomaticPowerOnForAssignedDuringPeak = value;
}
}
/// <summary>
/// Enum-typed properties are added to Command as the SDK enum value itself, not converted to a
/// string here.
/// </summary>
public Citrix.Broker.Admin.SDK.ColorDepth ColorDepth { 
get {
return _GetBrokerDesktopGroupCommand.ColorDepth;
} 
set {
_ColorDepth_set = true;
_GetBrokerDesktopGroupCommand.ColorDepth = value;
}
}
public Citrix.Broker.Admin.SDK.DeliveryType DeliveryType { 
get {
return _GetBrokerDesktopGroupCommand.DeliveryType;
} 
set {
_DeliveryType_set = true;
_GetBrokerDesktopGroupCommand.DeliveryType = value;
}
}
public string Description { 
get {
return _GetBrokerDesktopGroupCommand.Description;
} 
set {
_Description_set = true;
_GetBrokerDesktopGroupCommand.Description = value;
}
}
public Citrix.Broker.Admin.SDK.DesktopKind DesktopKind { 
get {
return _GetBrokerDesktopGroupCommand.DesktopKind;
} 
set {
_DesktopKind_set = true;
_GetBrokerDesktopGroupCommand.DesktopKind = value;
}
}
public bool Enabled { 
get {
return _GetBrokerDesktopGroupCommand.Enabled;
} 
set {
_Enabled_set = true;
_GetBrokerDesktopGroupCommand.Enabled = value;
}
}
public bool InMaintenanceMode { 
get {
return _GetBrokerDesktopGroupCommand.InMaintenanceMode;
} 
set {
_InMaintenanceMode_set = true;
_GetBrokerDesktopGroupCommand.InMaintenanceMode = value;
}
}
public bool IsRemotePC { 
get {
return _GetBrokerDesktopGroupCommand.IsRemotePC;
} 
set {
_IsRemotePC_set = true;
_GetBrokerDesktopGroupCommand.IsRemotePC = value;
}
}
/// <summary>
/// Nullable property. Assigning null marks it set and passes a null LicenseModel parameter, which
/// differs from never assigning it.
/// </summary>
public Nullable<Citrix.Broker.Admin.SDK.LicenseModel> LicenseModel { 
get {
return _GetBrokerDesktopGroupCommand.LicenseModel;
} 
set {
_LicenseModel_set = true;
_GetBrokerDesktopGroupCommand.LicenseModel = value;
}
}
public string Metadata { 
get {
return _GetBrokerDesktopGroupCommand.Metadata;
} 
set {
_Metadata_set = true;
_GetBrokerDesktopGroupCommand.Metadata = value;
}
}
/// <summary>
/// Works like the other enum properties. The getter's result when unset comes entirely from the
/// backing SDK object.
/// </summary>
public Citrix.Broker.Admin.SDK.FunctionalLevel MinimumFunctionalLevel { 
get {
return _GetBrokerDesktopGroupCommand.MinimumFunctionalLevel;
} 
set {
_MinimumFunctionalLevel_set = true;
_GetBrokerDesktopGroupCommand.MinimumFunctionalLevel = value;
}
}
/// <summary>
/// No range check happens here. Any int, such as 150 or -1, is stored and then passed unchanged as
/// OffPeakBufferSizePercent once set.
/// </summary>
public int OffPeakBufferSizePercent { 
get {
return _GetBrokerDesktopGroupCommand.OffPeakBufferSizePercent;
} 
set {
_OffPeakBufferSizePercent_set = true;
_GetBrokerDesktopGroupCommand.OffPeakBufferSizePercent = value;
}
}
/// <summary>
/// This action and its timeout pair below (disconnect, extended disconnect, log-off) are
/// independent properties with separate flags. Setting the action does not bring its timeout into
/// Command.
/// </summary>
public Citrix.Broker.Admin.SDK.SessionChangeHostingAction OffPeakDisconnectAction { 
get {
return _GetBrokerDesktopGroupCommand.OffPeakDisconnectAction;
} 
set {
_OffPeakDisconnectAction_set = true;
_GetBrokerDesktopGroupCommand.OffPeakDisconnectAction = value;
}
}
/// <summary>
/// Plain int passed through as given. This wrapper applies no unit conversion or validation.
/// </summary>
public int OffPeakDisconnectTimeout { 
get {
return _GetBrokerDesktopGroupCommand.OffPeakDisconnectTimeout;
} 
set {
_OffPeakDisconnectTimeout_set = true;
_GetBrokerDesktopGroupCommand.OffPeakDisconnectTimeout = value;
}
}
public Citrix.Broker.Admin.SDK.SessionChangeHostingAction OffPeakExtendedDisconnectAction { 
get {
return _GetBrokerDesktopGroupCommand.OffPeakExtendedDisconnectAction;
} 
set {
_OffPeakExtendedDisconnectAction_set = true;
_GetBrokerDesktopGroupCommand.OffPeakExtendedDisconnectAction = value;
}
}
public int OffPeakExtendedDisconnectTimeout { 
get {
return _GetBrokerDesktopGroupCommand.OffPeakExtendedDisconnectTimeout;
} 
set {
_OffPeakExtendedDisconnectTimeout_set = true;
_GetBrokerDesktopGroupCommand.OffPeakExtendedDisconnectTimeout = value;
}
}
public Citrix.Broker.Admin.SDK.SessionChangeHostingAction OffPeakLogOffAction { 
get {
return _GetBrokerDesktopGroupCommand.OffPeakLogOffAction;
} 
set {
_OffPeakLogOffAction_set = true;
_GetBrokerDesktopGroupCommand.OffPeakLogOffAction = value;
}
}
public int OffPeakLogOffTimeout { 
get {
return _GetBrokerDesktopGroupCommand.OffPeakLogOffTimeout;
} 
set {
_OffPeakLogOffTimeout_set = true;
_GetBrokerDesktopGroupCommand.OffPeakLogOffTimeout = value;
}
}
/// <summary>
/// The Peak* group mirrors the OffPeak* group above one for one. Each has its own flag and its own
/// slot in Command.
/// </summary>
public int PeakBufferSizePercent { 
get {
return _GetBrokerDesktopGroupCommand.PeakBufferSizePercent;
} 
set {
_PeakBufferSizePercent_set = true;
_GetBrokerDesktopGroupCommand.PeakBufferSizePercent = value;
}
}
public Citrix.Broker.Admin.SDK.SessionChangeHostingAction PeakDisconnectAction { 
get {
return _GetBrokerDesktopGroupCommand.PeakDisconnectAction;
} 
set {
_PeakDisconnectAction_set = true;
_GetBrokerDesktopGroupCommand.PeakDisconnectAction = value;
}
}
public int PeakDisconnectTimeout { 
get {
return _GetBrokerDesktopGroupCommand.PeakDisconnectTimeout;
} 
set {
_PeakDisconnectTimeout_set = true;
_GetBrokerDesktopGroupCommand.PeakDisconnectTimeout = value;
}
}
public Citrix.Broker.Admin.SDK.SessionChangeHostingAction PeakExtendedDisconnectAction { 
get {
return _GetBrokerDesktopGroupCommand.PeakExtendedDisconnectAction;
} 
set {
_PeakExtendedDisconnectAction_set = true;
_GetBrokerDesktopGroupCommand.PeakExtendedDisconnectAction = value;
}
}
public int PeakExtendedDisconnectTimeout { 
get {
return _GetBrokerDesktopGroupCommand.PeakExtendedDisconnectTimeout;
} 
set {
_PeakExtendedDisconnectTimeout_set = true;
_GetBrokerDesktopGroupCommand.PeakExtendedDisconnectTimeout = value;
}
}
public Citrix.Broker.Admin.SDK.SessionChangeHostingAction PeakLogOffAction { 
get {
return _GetBrokerDesktopGroupCommand.PeakLogOffAction;
} 
set {
_PeakLogOffAction_set = true;
_GetBrokerDesktopGroupCommand.PeakLogOffAction = value;
}
}
public int PeakLogOffTimeout { 
get {
return _GetBrokerDesktopGroupCommand.PeakLogOffTimeout;
} 
set {
_PeakLogOffTimeout_set = true;
_GetBrokerDesktopGroupCommand.PeakLogOffTimeout = value;
}
}
/// <summary>
/// String properties such as this one are sent exactly as assigned, with no trimming or case change
/// in this class.
/// </summary>
public string ProductCode { 
get {
return _GetBrokerDesktopGroupCommand.ProductCode;
} 
set {
_ProductCode_set = true;
_GetBrokerDesktopGroupCommand.ProductCode = value;
}
}
public string PublishedName { 
get {
return _GetBrokerDesktopGroupCommand.PublishedName;
} 
set {
_PublishedName_set = true;
_GetBrokerDesktopGroupCommand.PublishedName = value;
}
}
public bool ReuseMachinesWithoutShutdownInOutage { 
get {
return _GetBrokerDesktopGroupCommand.ReuseMachinesWithoutShutdownInOutage;
} 
set {
_ReuseMachinesWithoutShutdownInOutage_set = true;
_GetBrokerDesktopGroupCommand.ReuseMachinesWithoutShutdownInOutage = value;
}
}
/// <summary>
/// Like AppDisk, this is a non-nullable Guid, so only the flag tells an explicit Guid.Empty apart
/// from not set.
/// </summary>
public System.Guid ScopeId { 
get {
return _GetBrokerDesktopGroupCommand.ScopeId;
} 
set {
_ScopeId_set = true;
_GetBrokerDesktopGroupCommand.ScopeId = value;
}
}
public string ScopeName { 
get {
return _GetBrokerDesktopGroupCommand.ScopeName;
} 
set {
_ScopeName_set = true;
_GetBrokerDesktopGroupCommand.ScopeName = value;
}
}
public bool SecureIcaRequired { 
get {
return _GetBrokerDesktopGroupCommand.SecureIcaRequired;
} 
set {
_SecureIcaRequired_set = true;
_GetBrokerDesktopGroupCommand.SecureIcaRequired = value;
}
}
public Citrix.Broker.Admin.SDK.SessionSupport SessionSupport { 
get {
return _GetBrokerDesktopGroupCommand.SessionSupport;
} 
set {
_SessionSupport_set = true;
_GetBrokerDesktopGroupCommand.SessionSupport = value;
}
}
/// <summary>
/// TimeSpan value, added to the parameters as a TimeSpan once set. TimeSpan.Zero counts as set if
/// assigned.
/// </summary>
public System.TimeSpan SettlementPeriodBeforeAutoShutdown { 
get {
return _GetBrokerDesktopGroupCommand.SettlementPeriodBeforeAutoShutdown;
} 
set {
_SettlementPeriodBeforeAutoShutdown_set = true;
_GetBrokerDesktopGroupCommand.SettlementPeriodBeforeAutoShutdown = value;
}
}
public System.TimeSpan SettlementPeriodBeforeUse { 
get {
return _GetBrokerDesktopGroupCommand.SettlementPeriodBeforeUse;
} 
set {
_SettlementPeriodBeforeUse_set = true;
_GetBrokerDesktopGroupCommand.SettlementPeriodBeforeUse = value;
}
}
public bool ShutdownDesktopsAfterUse { 
get {
return _GetBrokerDesktopGroupCommand.ShutdownDesktopsAfterUse;
} 
set {
_ShutdownDesktopsAfterUse_set = true;
_GetBrokerDesktopGroupCommand.ShutdownDesktopsAfterUse = value;
}
}
/// <summary>
/// Tag (a string) and TagUid (an int, further down) are separate properties with separate flags.
/// Either, both or neither may end up in Command.
/// </summary>
public string Tag { 
get {
return _GetBrokerDesktopGroupCommand.Tag;
} 
set {
_Tag_set = true;
_GetBrokerDesktopGroupCommand.Tag = value;
}
}
/// <summary>
/// Nullable Guid. Assigning null marks it set and sends TenantId with a null value.
/// </summary>
public Nullable<System.Guid> TenantId { 
get {
return _GetBrokerDesktopGroupCommand.TenantId;
} 
set {
_TenantId_set = true;
_GetBrokerDesktopGroupCommand.TenantId = value;
}
}
public string TimeZone { 
get {
return _GetBrokerDesktopGroupCommand.TimeZone;
} 
set {
_TimeZone_set = true;
_GetBrokerDesktopGroupCommand.TimeZone = value;
}
}
/// <summary>
/// This and TotalApplications are ints that count as set once assigned, including when assigned 0.
/// </summary>
public int TotalApplicationGroups { 
get {
return _GetBrokerDesktopGroupCommand.TotalApplicationGroups;
} 
set {
_TotalApplicationGroups_set = true;
_GetBrokerDesktopGroupCommand.TotalApplicationGroups = value;
}
}
public int TotalApplications { 
get {
return _GetBrokerDesktopGroupCommand.TotalApplications;
} 
set {
_TotalApplications_set = true;
_GetBrokerDesktopGroupCommand.TotalApplications = value;
}
}
public bool TurnOnAddedMachine { 
get {
return _GetBrokerDesktopGroupCommand.TurnOnAddedMachine;
} 
set {
_TurnOnAddedMachine_set = true;
_GetBrokerDesktopGroupCommand.TurnOnAddedMachine = value;
}
}
/// <summary>
/// Another non-nullable Guid whose unset and Guid.Empty states differ only by its flag.
/// </summary>
public System.Guid UUID { 
get {
return _GetBrokerDesktopGroupCommand.UUID;
} 
set {
_UUID_set = true;
_GetBrokerDesktopGroupCommand.UUID = value;
}
}
/// <summary>
/// The *Uid properties from here to RemotePCCatalogUid each carry their own flag. Setting several
/// of them adds several parameters to the same Command.
/// </summary>
public int ApplicationGroupUid { 
get {
return _GetBrokerDesktopGroupCommand.ApplicationGroupUid;
} 
set {
_ApplicationGroupUid_set = true;
_GetBrokerDesktopGroupCommand.ApplicationGroupUid = value;
}
}
public int ApplicationUid { 
get {
return _GetBrokerDesktopGroupCommand.ApplicationUid;
} 
set {
_ApplicationUid_set = true;
_GetBrokerDesktopGroupCommand.ApplicationUid = value;
}
}
public int TagUid { 
get {
return _GetBrokerDesktopGroupCommand.TagUid;
} 
set {
_TagUid_set = true;
_GetBrokerDesktopGroupCommand.TagUid = value;
}
}
public int PowerTimeSchemeUid { 
get {
return _GetBrokerDesktopGroupCommand.PowerTimeSchemeUid;
} 
set {
_PowerTimeSchemeUid_set = true;
_GetBrokerDesktopGroupCommand.PowerTimeSchemeUid = value;
}
}
public int MachineConfigurationUid { 
get {
return _GetBrokerDesktopGroupCommand.MachineConfigurationUid;
} 
set {
_MachineConfigurationUid_set = true;
_GetBrokerDesktopGroupCommand.MachineConfigurationUid = value;
}
}
public int RemotePCCatalogUid { 
get {
return _GetBrokerDesktopGroupCommand.RemotePCCatalogUid;
} 
set {
_RemotePCCatalogUid_set = true;
_GetBrokerDesktopGroupCommand.RemotePCCatalogUid = value;
}
}
/// <summary>
/// Property, and the members after it, are inherited by the wrapped command from SDK base
/// classes.
/// </summary>
public string[] Property { 
// The getter returns whatever array the backing command currently holds, which may be null if
// Property was never assigned.
get {
return _GetBrokerDesktopGroupCommand.Property;
} 
set {
_Property_set = true;
_GetBrokerDesktopGroupCommand.Property = value;
}
}
/// <summary>
/// When the flag is set, the SwitchParameter value itself is added, so assigning a switch that is
/// not present still puts a ReturnTotalRecordCount entry into Command.
/// </summary>
public System.Management.Automation.SwitchParameter ReturnTotalRecordCount { 
get {
return _GetBrokerDesktopGroupCommand.ReturnTotalRecordCount;
} 
set {
_ReturnTotalRecordCount_set = true;
_GetBrokerDesktopGroupCommand.ReturnTotalRecordCount = value;
}
}
/// <summary>
/// MaxRecordCount and Skip are independent. For example, Skip = 100 with MaxRecordCount = 50 adds
/// both, while setting only Skip adds Skip alone.
/// </summary>
public int MaxRecordCount { 
get {
return _GetBrokerDesktopGroupCommand.MaxRecordCount;
} 
set {
_MaxRecordCount_set = true;
_GetBrokerDesktopGroupCommand.MaxRecordCount = value;
}
}
public int Skip { 
get {
return _GetBrokerDesktopGroupCommand.Skip;
} 
set {
_Skip_set = true;
_GetBrokerDesktopGroupCommand.Skip = value;
}
}
/// <summary>
/// Sent verbatim when set. This class does no parsing of the sort expression.
/// </summary>
public string SortBy { 
get {
return _GetBrokerDesktopGroupCommand.SortBy;
} 
set {
_SortBy_set = true;
_GetBrokerDesktopGroupCommand.SortBy = value;
}
}
/// <summary>
/// The filter text is passed through unchanged once set. This class neither builds nor checks it.
/// </summary>
public string Filter { 
get {
return _GetBrokerDesktopGroupCommand.Filter;
} 
set {
_Filter_set = true;
_GetBrokerDesktopGroupCommand.Filter = value;
}
}
/// <summary>
/// Stored like any other parameter and included in Command only when assigned.
/// </summary>
public string AdminAddress { 
get {
return _GetBrokerDesktopGroupCommand.AdminAddress;
} 
set {
_AdminAddress_set = true;
_GetBrokerDesktopGroupCommand.AdminAddress = value;
}
}
/// <summary>
/// Handled the same way as every other string property: stored on the backing command and copied
/// into Command only when its flag is set.
/// </summary>
public string BearerToken { 
get {
return _GetBrokerDesktopGroupCommand.BearerToken;
} 
set {
_BearerToken_set = true;
_GetBrokerDesktopGroupCommand.BearerToken = value;
}
}
/// <summary>
/// Conversion is fully delegated. This method adds no filtering, ordering or null handling of its
/// own, so its result depends only on PsObjectExtensions.ConvertToCollection&lt;T&gt;.
/// </summary>
public System.Collections.ObjectModel.Collection<T> ConvertResult(System.Collections.ObjectModel.Collection<System.Management.Automation.PSObject> psObjects) {
return PsObjectExtensions.ConvertToCollection<T>(psObjects);
}
/// <summary>
/// Each read builds a new Command object. Two reads with no setter calls in between give two
/// separate Command objects carrying the same parameter names and values.
/// </summary>
public System.Management.Automation.Runspaces.Command Command { 
get {
// The cmdlet name string and the parameter name strings below must match what the runspace
// resolves. Each literal here equals the name of the property it reads.
Command c = new Command("Get-BrokerDesktopGroup");
                        // The order of these checks fixes the order of parameters on the Command.
                        // Because each flag is checked exactly once, no parameter name is added
                        // twice by this code.
                        if (_Uid_set)
                            c.Parameters.Add("Uid", Uid);
                        if (_Name_set)
                            c.Parameters.Add("Name", Name);
                        if (_AppDisk_set)
                            c.Parameters.Add("AppDisk", AppDisk);
                        if (_AutomaticPowerOnForAssigned_set)
                            c.Parameters.Add("AutomaticPowerOnForAssigned", AutomaticPowerOnForAssigned);
                        if (_AutomaticPowerOnForAssignedDuringPeak_set)
                            c.Parameters.Add("AutomaticPowerOnForAssignedDuringPeak", AutomaticPowerOnForAssignedDuringPeak);
                        if (_ColorDepth_set)
                            c.Parameters.Add("ColorDepth", ColorDepth);
                        if (_DeliveryType_set)
                            c.Parameters.Add("DeliveryType", DeliveryType);
                        if (_Description_set)
                            c.Parameters.Add("Description", Description);
                        if (_DesktopKind_set)
                            c.Parameters.Add("DesktopKind", DesktopKind);
                        if (_Enabled_set)
                            c.Parameters.Add("Enabled", Enabled);
                        if (_InMaintenanceMode_set)
                            c.Parameters.Add("InMaintenanceMode", InMaintenanceMode);
                        if (_IsRemotePC_set)
                            c.Parameters.Add("IsRemotePC", IsRemotePC);
                        if (_LicenseModel_set)
                            c.Parameters.Add("LicenseModel", LicenseModel);
                        if (_Metadata_set)
                            c.Parameters.Add("Metadata", Metadata);
                        if (_MinimumFunctionalLevel_set)
                            c.Parameters.Add("MinimumFunctionalLevel", MinimumFunctionalLevel);
                        if (_OffPeakBufferSizePercent_set)
                            c.Parameters.Add("OffPeakBufferSizePercent", OffPeakBufferSizePercent);
                        if (_OffPeakDisconnectAction_set)
                            c.Parameters.Add("OffPeakDisconnectAction", OffPeakDisconnectAction);
                        if (_OffPeakDisconnectTimeout_set)
                            c.Parameters.Add("OffPeakDisconnectTimeout", OffPeakDisconnectTimeout);
                        if (_OffPeakExtendedDisconnectAction_set)
                            c.Parameters.Add("OffPeakExtendedDisconnectAction", OffPeakExtendedDisconnectAction);
                        if (_OffPeakExtendedDisconnectTimeout_set)
                            c.Parameters.Add("OffPeakExtendedDisconnectTimeout", OffPeakExtendedDisconnectTimeout);
                        if (_OffPeakLogOffAction_set)
                            c.Parameters.Add("OffPeakLogOffAction", OffPeakLogOffAction);
                        if (_OffPeakLogOffTimeout_set)
                            c.Parameters.Add("OffPeakLogOffTimeout", OffPeakLogOffTimeout);
                        if (_PeakBufferSizePercent_set)
                            c.Parameters.Add("PeakBufferSizePercent", PeakBufferSizePercent);
                        if (_PeakDisconnectAction_set)
                            c.Parameters.Add("PeakDisconnectAction", PeakDisconnectAction);
                        if (_PeakDisconnectTimeout_set)
                            c.Parameters.Add("PeakDisconnectTimeout", PeakDisconnectTimeout);
                        if (_PeakExtendedDisconnectAction_set)
                            c.Parameters.Add("PeakExtendedDisconnectAction", PeakExtendedDisconnectAction);
                        if (_PeakExtendedDisconnectTimeout_set)
                            c.Parameters.Add("PeakExtendedDisconnectTimeout", PeakExtendedDisconnectTimeout);
                        if (_PeakLogOffAction_set)
                            c.Parameters.Add("PeakLogOffAction", PeakLogOffAction);
                        if (_PeakLogOffTimeout_set)
                            c.Parameters.Add("PeakLogOffTimeout", PeakLogOffTimeout);
                        if (_ProductCode_set)
                            c.Parameters.Add("ProductCode", ProductCode);
                        if (_PublishedName_set)
                            c.Parameters.Add("PublishedName", PublishedName);
                        if (_ReuseMachinesWithoutShutdownInOutage_set)
                            c.Parameters.Add("ReuseMachinesWithoutShutdownInOutage", ReuseMachinesWithoutShutdownInOutage);
                        if (_ScopeId_set)
                            c.Parameters.Add("ScopeId", ScopeId);
                        if (_ScopeName_set)
                            c.Parameters.Add("ScopeName", ScopeName);
                        if (_SecureIcaRequired_set)
                            c.Parameters.Add("SecureIcaRequired", SecureIcaRequired);
                        if (_SessionSupport_set)
                            c.Parameters.Add("SessionSupport", SessionSupport);
                        if (_SettlementPeriodBeforeAutoShutdown_set)
                            c.Parameters.Add("SettlementPeriodBeforeAutoShutdown", SettlementPeriodBeforeAutoShutdown);
                        if (_SettlementPeriodBeforeUse_set)
                            c.Parameters.Add("SettlementPeriodBeforeUse", SettlementPeriodBeforeUse);
                        if (_ShutdownDesktopsAfterUse_set)
                            c.Parameters.Add("ShutdownDesktopsAfterUse", ShutdownDesktopsAfterUse);
                        if (_Tag_set)
                            c.Parameters.Add("Tag", Tag);
                        if (_TenantId_set)
                            c.Parameters.Add("TenantId", TenantId);
                        if (_TimeZone_set)
                            c.Parameters.Add("TimeZone", TimeZone);
                        if (_TotalApplicationGroups_set)
                            c.Parameters.Add("TotalApplicationGroups", TotalApplicationGroups);
                        if (_TotalApplications_set)
                            c.Parameters.Add("TotalApplications", TotalApplications);
                        if (_TurnOnAddedMachine_set)
                            c.Parameters.Add("TurnOnAddedMachine", TurnOnAddedMachine);
                        if (_UUID_set)
                            c.Parameters.Add("UUID", UUID);
                        if (_ApplicationGroupUid_set)
                            c.Parameters.Add("ApplicationGroupUid", ApplicationGroupUid);
                        if (_ApplicationUid_set)
                            c.Parameters.Add("ApplicationUid", ApplicationUid);
                        if (_TagUid_set)
                            c.Parameters.Add("TagUid", TagUid);
                        if (_PowerTimeSchemeUid_set)
                            c.Parameters.Add("PowerTimeSchemeUid", PowerTimeSchemeUid);
                        if (_MachineConfigurationUid_set)
                            c.Parameters.Add("MachineConfigurationUid", MachineConfigurationUid);
                        if (_RemotePCCatalogUid_set)
                            c.Parameters.Add("RemotePCCatalogUid", RemotePCCatalogUid);
                        // From Property on, the parameters come from the members listed after the
                        // summary comment above. They follow the same flag rule as the
                        // desktop-group fields.
                        if (_Property_set)
                            c.Parameters.Add("Property", Property);
                        if (_ReturnTotalRecordCount_set)
                            c.Parameters.Add("ReturnTotalRecordCount", ReturnTotalRecordCount);
                        if (_MaxRecordCount_set)
                            c.Parameters.Add("MaxRecordCount", MaxRecordCount);
                        if (_Skip_set)
                            c.Parameters.Add("Skip", Skip);
                        if (_SortBy_set)
                            c.Parameters.Add("SortBy", SortBy);
                        if (_Filter_set)
                            c.Parameters.Add("Filter", Filter);
                        if (_AdminAddress_set)
                            c.Parameters.Add("AdminAddress", AdminAddress);
                        if (_BearerToken_set)
                            c.Parameters.Add("BearerToken", BearerToken);
                        // If no setter was ever called, the returned Command has the cmdlet name
                        // and zero parameters.
                        return c;
}
}
}
}
