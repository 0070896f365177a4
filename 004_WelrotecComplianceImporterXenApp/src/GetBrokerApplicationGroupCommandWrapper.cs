/*
 * Builds a PowerShell invocation of the Get-BrokerApplicationGroup cmdlet from typed properties,
 * and turns the objects that cmdlet returns into a typed collection. Each property setter stores
 * its value on an inner GetBrokerApplicationGroupCommand instance and raises a matching flag. The
 * Command getter then adds a parameter only for the properties whose flag is raised, so properties
 * the caller never touched are left out instead of being sent with their default values.
 * ConvertResult is not tied to Command: the caller runs the built command elsewhere and passes the
 * resulting PSObject collection back in. Properties must therefore be assigned before Command is
 * read, because every read builds its parameters from the flags and values held at that moment.
 */
using System;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Citrix.Broker.Admin.SDK;
using Welrotec.Compliance.Importer.XenAppAgent;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    /// <summary>
    /// T is the element type that ConvertResult produces. An instance carries state from its
    /// setters to its Command getter. No flag is ever cleared, so a property assigned once is
    /// included in every Command built from this instance afterwards, even if it was later set back
    /// to its default. Use a fresh wrapper for each distinct query if earlier parameters must not
    /// carry over.
    /// </summary>
    public class GetBrokerApplicationGroupCommandWrapper<T> : Welrotec.Compliance.Importer.XenAppAgent.ICommandWrapper<T>
    {
        /// <summary>
        /// Acts only as a property store: the wrapper reads and writes its fields but never invokes
        /// it. The getters below return whatever this object holds, and Command copies those values
        /// into the PowerShell parameters.
        /// </summary>
        private GetBrokerApplicationGroupCommand _GetBrokerApplicationGroupCommand = null;
        /// <summary>
        /// There is one flag per exposed property, and each starts false. A setter raises its flag
        /// on any assignment, whatever the value, so the flag rather than the value decides
        /// inclusion. For example, Uid = 0 still produces a Uid parameter of 0.
        /// </summary>
        private bool _Uid_set = false;
        private bool _Name_set = false;
        private bool _AssociatedDesktopGroupPriority_set = false;
        private bool _AssociatedDesktopGroupUid_set = false;
        private bool _AssociatedDesktopGroupUUID_set = false;
        private bool _AssociatedUserFullName_set = false;
        private bool _AssociatedUserName_set = false;
        private bool _AssociatedUserSID_set = false;
        private bool _AssociatedUserUPN_set = false;
        private bool _Description_set = false;
        private bool _Enabled_set = false;
        private bool _Metadata_set = false;
        private bool _RestrictToTag_set = false;
        private bool _ScopeId_set = false;
        private bool _ScopeName_set = false;
        private bool _SessionSharingEnabled_set = false;
        private bool _SingleAppPerSession_set = false;
        private bool _Tag_set = false;
        private bool _TenantId_set = false;
        private bool _TotalApplications_set = false;
        private bool _TotalMachines_set = false;
        private bool _TotalMachinesWithTagRestriction_set = false;
        private bool _UserFilterEnabled_set = false;
        private bool _UUID_set = false;
        private bool _ApplicationUid_set = false;
        private bool _DesktopGroupUid_set = false;
        private bool _TagUid_set = false;
        private bool _UserSID_set = false;
        private bool _Property_set = false;
        private bool _ReturnTotalRecordCount_set = false;
        private bool _MaxRecordCount_set = false;
        private bool _Skip_set = false;
        private bool _SortBy_set = false;
        private bool _Filter_set = false;
        private bool _AdminAddress_set = false;
        private bool _BearerToken_set = false;


        /// <summary>
        /// The inner command must exist before any property is used. The field starts as null, so
        /// every getter and setter depends on this assignment to avoid a NullReferenceException.
        /// </summary>
        public GetBrokerApplicationGroupCommandWrapper()
        {
            _GetBrokerApplicationGroupCommand = new GetBrokerApplicationGroupCommand();
        }


        /// <summary>
        /// Reading Uid before it is assigned returns whatever default the inner command holds.
        /// Command ignores that value, because _Uid_set is still false.
        /// </summary>
        public System.Int32 Uid
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.Uid;
            }
            set
            {
                _Uid_set = true;
                _GetBrokerApplicationGroupCommand.Uid = value;
            }
        }

        /// <summary>
        /// A null assignment still raises _Name_set, so Command would then add a Name parameter
        /// whose value is null rather than omitting it.
        /// </summary>
        public System.String Name
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.Name;
            }
            set
            {
                _Name_set = true;
                _GetBrokerApplicationGroupCommand.Name = value;
            }
        }

        public System.Int32 AssociatedDesktopGroupPriority
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.AssociatedDesktopGroupPriority;
            }
            set
            {
                _AssociatedDesktopGroupPriority_set = true;
                _GetBrokerApplicationGroupCommand.AssociatedDesktopGroupPriority = value;
            }
        }

        public System.Int32 AssociatedDesktopGroupUid
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.AssociatedDesktopGroupUid;
            }
            set
            {
                _AssociatedDesktopGroupUid_set = true;
                _GetBrokerApplicationGroupCommand.AssociatedDesktopGroupUid = value;
            }
        }

        public System.Guid AssociatedDesktopGroupUUID
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.AssociatedDesktopGroupUUID;
            }
            set
            {
                _AssociatedDesktopGroupUUID_set = true;
                _GetBrokerApplicationGroupCommand.AssociatedDesktopGroupUUID = value;
            }
        }

        public System.String AssociatedUserFullName
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.AssociatedUserFullName;
            }
            set
            {
                _AssociatedUserFullName_set = true;
                _GetBrokerApplicationGroupCommand.AssociatedUserFullName = value;
            }
        }

        public System.String AssociatedUserName
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.AssociatedUserName;
            }
            set
            {
                _AssociatedUserName_set = true;
                _GetBrokerApplicationGroupCommand.AssociatedUserName = value;
            }
        }

        public System.String AssociatedUserSID
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.AssociatedUserSID;
            }
            set
            {
                _AssociatedUserSID_set = true;
                _GetBrokerApplicationGroupCommand.AssociatedUserSID = value;
            }
        }

        public System.String AssociatedUserUPN
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.AssociatedUserUPN;
            }
            set
            {
                _AssociatedUserUPN_set = true;
                _GetBrokerApplicationGroupCommand.AssociatedUserUPN = value;
            }
        }

        public System.String Description
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.Description;
            }
            set
            {
                _Description_set = true;
                _GetBrokerApplicationGroupCommand.Description = value;
            }
        }

        /// <summary>
        /// The separate flag lets false be passed explicitly. Setting Enabled = false raises
        /// _Enabled_set, and Command adds Enabled with the value False, whereas a never-assigned
        /// Enabled adds nothing.
        /// </summary>
        public System.Boolean Enabled
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.Enabled;
            }
            set
            {
                _Enabled_set = true;
                _GetBrokerApplicationGroupCommand.Enabled = value;
            }
        }

        public System.String Metadata
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.Metadata;
            }
            set
            {
                _Metadata_set = true;
                _GetBrokerApplicationGroupCommand.Metadata = value;
            }
        }

        public System.String RestrictToTag
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.RestrictToTag;
            }
            set
            {
                _RestrictToTag_set = true;
                _GetBrokerApplicationGroupCommand.RestrictToTag = value;
            }
        }

        /// <summary>
        /// Guid values are passed through unchanged. Assigning Guid.Empty still raises the flag, so
        /// an all-zero Guid would be sent as a real ScopeId parameter.
        /// </summary>
        public System.Guid ScopeId
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.ScopeId;
            }
            set
            {
                _ScopeId_set = true;
                _GetBrokerApplicationGroupCommand.ScopeId = value;
            }
        }

        public System.String ScopeName
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.ScopeName;
            }
            set
            {
                _ScopeName_set = true;
                _GetBrokerApplicationGroupCommand.ScopeName = value;
            }
        }

        public System.Boolean SessionSharingEnabled
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.SessionSharingEnabled;
            }
            set
            {
                _SessionSharingEnabled_set = true;
                _GetBrokerApplicationGroupCommand.SessionSharingEnabled = value;
            }
        }

        public System.Boolean SingleAppPerSession
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.SingleAppPerSession;
            }
            set
            {
                _SingleAppPerSession_set = true;
                _GetBrokerApplicationGroupCommand.SingleAppPerSession = value;
            }
        }

        public System.String Tag
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.Tag;
            }
            set
            {
                _Tag_set = true;
                _GetBrokerApplicationGroupCommand.Tag = value;
            }
        }

        /// <summary>
        /// The only nullable property. Assigning null raises _TenantId_set, so Command adds a
        /// TenantId parameter carrying null instead of leaving it out.
        /// </summary>
        public System.Nullable<System.Guid> TenantId
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.TenantId;
            }
            set
            {
                _TenantId_set = true;
                _GetBrokerApplicationGroupCommand.TenantId = value;
            }
        }

        /// <summary>
        /// The Total* properties follow the same pattern as the others: any assignment, including
        /// 0, raises the flag and makes Command pass the number as a parameter.
        /// </summary>
        public System.Int32 TotalApplications
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.TotalApplications;
            }
            set
            {
                _TotalApplications_set = true;
                _GetBrokerApplicationGroupCommand.TotalApplications = value;
            }
        }

        public System.Int32 TotalMachines
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.TotalMachines;
            }
            set
            {
                _TotalMachines_set = true;
                _GetBrokerApplicationGroupCommand.TotalMachines = value;
            }
        }

        public System.Int32 TotalMachinesWithTagRestriction
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.TotalMachinesWithTagRestriction;
            }
            set
            {
                _TotalMachinesWithTagRestriction_set = true;
                _GetBrokerApplicationGroupCommand.TotalMachinesWithTagRestriction = value;
            }
        }

        public System.Boolean UserFilterEnabled
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.UserFilterEnabled;
            }
            set
            {
                _UserFilterEnabled_set = true;
                _GetBrokerApplicationGroupCommand.UserFilterEnabled = value;
            }
        }

        public System.Guid UUID
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.UUID;
            }
            set
            {
                _UUID_set = true;
                _GetBrokerApplicationGroupCommand.UUID = value;
            }
        }

        /// <summary>
        /// ApplicationUid, DesktopGroupUid, TagUid and UserSID come after the Total* properties and
        /// are handled identically: the value goes to the inner command and the flag marks it for
        /// inclusion.
        /// </summary>
        public System.Int32 ApplicationUid
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.ApplicationUid;
            }
            set
            {
                _ApplicationUid_set = true;
                _GetBrokerApplicationGroupCommand.ApplicationUid = value;
            }
        }

        public System.Int32 DesktopGroupUid
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.DesktopGroupUid;
            }
            set
            {
                _DesktopGroupUid_set = true;
                _GetBrokerApplicationGroupCommand.DesktopGroupUid = value;
            }
        }

        public System.Int32 TagUid
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.TagUid;
            }
            set
            {
                _TagUid_set = true;
                _GetBrokerApplicationGroupCommand.TagUid = value;
            }
        }

        public System.String UserSID
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.UserSID;
            }
            set
            {
                _UserSID_set = true;
                _GetBrokerApplicationGroupCommand.UserSID = value;
            }
        }

        /// <summary>
        /// The array is handed straight to the inner command's Property setter. An empty array or
        /// null still raises _Property_set, so Command would pass that empty or null value.
        /// </summary>
        public System.String[] Property
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.Property;
            }
            set
            {
                _Property_set = true;
                _GetBrokerApplicationGroupCommand.Property = value;
            }
        }

        /// <summary>
        /// A SwitchParameter is included whenever it has been assigned, even one whose IsPresent is
        /// false. Such a value is then added as an explicit ReturnTotalRecordCount parameter, not
        /// omitted.
        /// </summary>
        public System.Management.Automation.SwitchParameter ReturnTotalRecordCount
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.ReturnTotalRecordCount;
            }
            set
            {
                _ReturnTotalRecordCount_set = true;
                _GetBrokerApplicationGroupCommand.ReturnTotalRecordCount = value;
            }
        }

        /// <summary>
        /// MaxRecordCount and Skip are independent properties, and each one is added only if
        /// assigned. For example, Skip = 100 and MaxRecordCount = 50 yield both parameters, while
        /// Skip alone yields just Skip.
        /// </summary>
        public System.Int32 MaxRecordCount
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.MaxRecordCount;
            }
            set
            {
                _MaxRecordCount_set = true;
                _GetBrokerApplicationGroupCommand.MaxRecordCount = value;
            }
        }

        public System.Int32 Skip
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.Skip;
            }
            set
            {
                _Skip_set = true;
                _GetBrokerApplicationGroupCommand.Skip = value;
            }
        }

        /// <summary>
        /// SortBy and Filter are plain strings passed through unchanged. Their content is not
        /// checked here, so any syntax problem surfaces only when the built command runs.
        /// </summary>
        public System.String SortBy
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.SortBy;
            }
            set
            {
                _SortBy_set = true;
                _GetBrokerApplicationGroupCommand.SortBy = value;
            }
        }

        public System.String Filter
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.Filter;
            }
            set
            {
                _Filter_set = true;
                _GetBrokerApplicationGroupCommand.Filter = value;
            }
        }

        /// <summary>
        /// AdminAddress and BearerToken are included like any other property, only after
        /// assignment. Without them, the command carries neither parameter.
        /// </summary>
        public System.String AdminAddress
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.AdminAddress;
            }
            set
            {
                _AdminAddress_set = true;
                _GetBrokerApplicationGroupCommand.AdminAddress = value;
            }
        }

        /// <summary>
        /// The getter returns the stored token as plain text. Command copies it into the parameter
        /// collection when _BearerToken_set is raised.
        /// </summary>
        public System.String BearerToken
        {
            get
            {
                return _GetBrokerApplicationGroupCommand.BearerToken;
            }
            set
            {
                _BearerToken_set = true;
                _GetBrokerApplicationGroupCommand.BearerToken = value;
            }
        }


        /// <summary>
        /// Works on whatever collection the caller obtained, typically from running the Command
        /// built below. The conversion itself is delegated entirely to the
        /// ConvertToCollection&lt;T&gt; extension.
        /// </summary>
        public Collection<T> ConvertResult(Collection<PSObject> psObjects)
        { 
            return psObjects.ConvertToCollection<T>(); 
        }

        /// <summary>
        /// Each read builds a new Command object, so changing a returned instance has no effect on
        /// the wrapper or on later reads. Parameters are added in a fixed order that mirrors the
        /// property declarations. Each one is added only when its flag is raised, and its value is
        /// read through the matching getter, so the current value is used. For example, setting
        /// Name = "A*" and Enabled = true yields a command with exactly two parameters, Name then
        /// Enabled.
        /// </summary>
        public Command Command 
        { 
            get
            {
                // Only the cmdlet name is fixed here. Whether the name resolves depends on the
                // runspace in which the caller executes the command.
                Command command = new Command("Get-BrokerApplicationGroup");
                // Each check tests the flag, not the value, which is why default-valued
                // assignments such as 0, false or an empty Guid are still passed.
                if(_Uid_set)
                {
                
                    command.Parameters.Add("Uid", Uid);
                }
                if(_Name_set)
                {
                
                    command.Parameters.Add("Name", Name);
                }
                if(_AssociatedDesktopGroupPriority_set)
                {
                
                    command.Parameters.Add("AssociatedDesktopGroupPriority", AssociatedDesktopGroupPriority);
                }
                if(_AssociatedDesktopGroupUid_set)
                {
                
                    command.Parameters.Add("AssociatedDesktopGroupUid", AssociatedDesktopGroupUid);
                }
                if(_AssociatedDesktopGroupUUID_set)
                {
                
                    command.Parameters.Add("AssociatedDesktopGroupUUID", AssociatedDesktopGroupUUID);
                }
                if(_AssociatedUserFullName_set)
                {
                
                    command.Parameters.Add("AssociatedUserFullName", AssociatedUserFullName);
                }
                if(_AssociatedUserName_set)
                {
                
                    command.Parameters.Add("AssociatedUserName", AssociatedUserName);
                }
                if(_AssociatedUserSID_set)
                {
                
                    command.Parameters.Add("AssociatedUserSID", AssociatedUserSID);
                }
                if(_AssociatedUserUPN_set)
                {
                
                    command.Parameters.Add("AssociatedUserUPN", AssociatedUserUPN);
                }
                if(_Description_set)
                {
                
                    command.Parameters.Add("Description", Description);
                }
                // Enabled is added as a Boolean value, not as a switch. Because of this, false is
                // sent explicitly when assigned.
                if(_Enabled_set)
                {
                
                    command.Parameters.Add("Enabled", Enabled);
                }
                if(_Metadata_set)
                {
                
                    command.Parameters.Add("Metadata", Metadata);
                }
                if(_RestrictToTag_set)
                {
                
                    command.Parameters.Add("RestrictToTag", RestrictToTag);
                }
                if(_ScopeId_set)
                {
                
                    command.Parameters.Add("ScopeId", ScopeId);
                }
                if(_ScopeName_set)
                {
                
                    command.Parameters.Add("ScopeName", ScopeName);
                }
                if(_SessionSharingEnabled_set)
                {
                
                    command.Parameters.Add("SessionSharingEnabled", SessionSharingEnabled);
                }
                if(_SingleAppPerSession_set)
                {
                
                    command.Parameters.Add("SingleAppPerSession", SingleAppPerSession);
                }
                if(_Tag_set)
                {
                
                    command.Parameters.Add("Tag", Tag);
                }
                // The value added here may be null, since TenantId is nullable and a null
                // assignment also raises the flag.
                if(_TenantId_set)
                {
                
                    command.Parameters.Add("TenantId", TenantId);
                }
                if(_TotalApplications_set)
                {
                
                    command.Parameters.Add("TotalApplications", TotalApplications);
                }
                if(_TotalMachines_set)
                {
                
                    command.Parameters.Add("TotalMachines", TotalMachines);
                }
                if(_TotalMachinesWithTagRestriction_set)
                {
                
                    command.Parameters.Add("TotalMachinesWithTagRestriction", TotalMachinesWithTagRestriction);
                }
                if(_UserFilterEnabled_set)
                {
                
                    command.Parameters.Add("UserFilterEnabled", UserFilterEnabled);
                }
                if(_UUID_set)
                {
                
                    command.Parameters.Add("UUID", UUID);
                }
                if(_ApplicationUid_set)
                {
                
                    command.Parameters.Add("ApplicationUid", ApplicationUid);
                }
                if(_DesktopGroupUid_set)
                {
                
                    command.Parameters.Add("DesktopGroupUid", DesktopGroupUid);
                }
                if(_TagUid_set)
                {
                
                    command.Parameters.Add("TagUid", TagUid);
                }
                if(_UserSID_set)
                {
                
                    command.Parameters.Add("UserSID", UserSID);
                }
                // The array is added as a single parameter value, not expanded into separate
                // entries.
                if(_Property_set)
                {
                
                    command.Parameters.Add("Property", Property);
                }
                // The SwitchParameter struct is added as the parameter value, so an assigned
                // switch with IsPresent false is still passed explicitly.
                if(_ReturnTotalRecordCount_set)
                {
                
                    command.Parameters.Add("ReturnTotalRecordCount", ReturnTotalRecordCount);
                }
                if(_MaxRecordCount_set)
                {
                
                    // MaxRecordCount goes in exactly as stored; no range check happens here, so 0
                    // or negative numbers are handed to the cmdlet as they are.
                    command.Parameters.Add("MaxRecordCount", MaxRecordCount);
                }
                if(_Skip_set)
                {
                
                    command.Parameters.Add("Skip", Skip);
                }
                if(_SortBy_set)
                {
                
                    command.Parameters.Add("SortBy", SortBy);
                }
                if(_Filter_set)
                {
                
                    command.Parameters.Add("Filter", Filter);
                }
                if(_AdminAddress_set)
                {
                
                    command.Parameters.Add("AdminAddress", AdminAddress);
                }
                // The token is added last, and only when it was assigned on this instance.
                if(_BearerToken_set)
                {
                
                    command.Parameters.Add("BearerToken", BearerToken);
                }
                // If no property was ever assigned, the returned command carries no parameters at
                // all and runs the cmdlet with its own defaults.
                return command;
            }
        }
    }
}
