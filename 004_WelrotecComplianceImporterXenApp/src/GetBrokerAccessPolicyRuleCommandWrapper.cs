/*
 * Builds a PowerShell Get-BrokerAccessPolicyRule command from only the options a caller has
 * explicitly assigned, and turns the objects it returns into a typed collection. Each property
 * reads and writes its value through a private SDK command instance and, on write, raises a
 * matching flag. The Command getter then walks every flag in a fixed order and adds a named
 * parameter only for the raised ones. A caller sets properties first, reads Command to get a
 * runnable command, runs it elsewhere, and passes the output to ConvertResult, which keeps only
 * items whose base object is a T.
 */
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Citrix.Broker.Admin.SDK;
using System.Collections.ObjectModel;
using Welrotec.Compliance.Importer.XenAppAgent;

namespace Welrotec.Compliance.Importer.XenAppAgent {
    /// <summary>
    /// Generic over the result type T, which only matters in ConvertResult; the properties and the
    /// Command getter behave the same for every T.
    /// </summary>
    public class GetBrokerAccessPolicyRuleCommandWrapper<T> : ICommandWrapper<T>
    {   
        #region data members
        /// <summary>
        /// Holds the current value of every property. The shown code reads and writes its
        /// properties but never runs it, so it acts as a value store, and its own initial property
        /// values are what a getter returns before any set.
        /// </summary>
        private GetBrokerAccessPolicyRuleCommand _GetBrokerAccessPolicyRuleCommand;
        
        /// <summary>
        /// Each _set flag starts false, is raised by its property setter and is never cleared, so
        /// it records whether the caller ever assigned that option. Without it the Command getter
        /// could not tell an assigned 0, false or null from an untouched default.
        /// </summary>
        private Boolean _Uid_set;
        private Boolean _Name_set;
        private Boolean _AllowedConnections_set;
        private Boolean _AllowedUsers_set;
        private Boolean _Description_set;
        private Boolean _DesktopGroupName_set;
        private Boolean _DesktopGroupUid_set;
        private Boolean _Enabled_set;
        private Boolean _ExcludedClientIPFilterEnabled_set;
        private Boolean _ExcludedClientName_set;
        private Boolean _ExcludedClientNameFilterEnabled_set;
        private Boolean _ExcludedSmartAccessFilterEnabled_set;
        private Boolean _ExcludedSmartAccessTag_set;
        private Boolean _ExcludedUser_set;
        private Boolean _ExcludedUserFilterEnabled_set;
        private Boolean _IncludedClientIPFilterEnabled_set;
        private Boolean _IncludedClientName_set;
        private Boolean _IncludedClientNameFilterEnabled_set;
        private Boolean _IncludedSmartAccessFilterEnabled_set;
        private Boolean _IncludedSmartAccessTag_set;
        private Boolean _IncludedUser_set;
        private Boolean _IncludedUserFilterEnabled_set;
        private Boolean _Metadata_set;
        private Boolean _Property_set;
        private Boolean _ReturnTotalRecordCount_set;
        private Boolean _MaxRecordCount_set;
        private Boolean _Skip_set;
        private Boolean _SortBy_set;
        private Boolean _Filter_set;
        private Boolean _AdminAddress_set;
        private Boolean _BearerToken_set;
        #endregion data members

        /// <summary>
        /// Creates the backing command up front so every getter can read it at once; no flag is
        /// raised here, so a fresh wrapper yields a command with no parameters.
        /// </summary>
        public GetBrokerAccessPolicyRuleCommandWrapper()
        {
            _GetBrokerAccessPolicyRuleCommand = new GetBrokerAccessPolicyRuleCommand();
        }

        #region Properties
        /// <summary>
        /// As in every property below, the setter raises the flag before storing the value, and the
        /// getter returns the stored value whether or not it was set. Example: Uid = 0 raises
        /// _Uid_set, so Command adds Uid with value 0 even though 0 looks like an empty default.
        /// </summary>
        public Int32 Uid
        {
            get { return _GetBrokerAccessPolicyRuleCommand.Uid; }
            set { 
                _Uid_set = true;
                _GetBrokerAccessPolicyRuleCommand.Uid = value; }
        }

        /// <summary>
        /// Assigning null still raises the flag, so Command then adds a Name parameter whose value
        /// is null rather than omitting it.
        /// </summary>
        public String Name
        {
            get { return _GetBrokerAccessPolicyRuleCommand.Name; }
            set { 
                _Name_set = true;
                _GetBrokerAccessPolicyRuleCommand.Name = value; }
        }

        public Citrix.Broker.Admin.SDK.AllowedConnection AllowedConnections
        {
            get { return _GetBrokerAccessPolicyRuleCommand.AllowedConnections; }
            set { 
                _AllowedConnections_set = true;
                _GetBrokerAccessPolicyRuleCommand.AllowedConnections = value; }
        }

        public Citrix.Broker.Admin.SDK.AllowedUser AllowedUsers
        {
            get { return _GetBrokerAccessPolicyRuleCommand.AllowedUsers; }
            set { 
                _AllowedUsers_set = true;
                _GetBrokerAccessPolicyRuleCommand.AllowedUsers = value; }
        }

        public String Description
        {
            get { return _GetBrokerAccessPolicyRuleCommand.Description; }
            set { 
                _Description_set = true;
                _GetBrokerAccessPolicyRuleCommand.Description = value; }
        }

        public String DesktopGroupName
        {
            get { return _GetBrokerAccessPolicyRuleCommand.DesktopGroupName; }
            set { 
                _DesktopGroupName_set = true;
                _GetBrokerAccessPolicyRuleCommand.DesktopGroupName = value; }
        }

        public Int32 DesktopGroupUid
        {
            get { return _GetBrokerAccessPolicyRuleCommand.DesktopGroupUid; }
            set { 
                _DesktopGroupUid_set = true;
                _GetBrokerAccessPolicyRuleCommand.DesktopGroupUid = value; }
        }

        /// <summary>
        /// Because the flag, not the value, decides inclusion, Enabled = false is sent as an
        /// explicit false, which differs from never touching Enabled.
        /// </summary>
        public Boolean Enabled
        {
            get { return _GetBrokerAccessPolicyRuleCommand.Enabled; }
            set { 
                _Enabled_set = true;
                _GetBrokerAccessPolicyRuleCommand.Enabled = value; }
        }

        public Boolean ExcludedClientIPFilterEnabled
        {
            get { return _GetBrokerAccessPolicyRuleCommand.ExcludedClientIPFilterEnabled; }
            set { 
                _ExcludedClientIPFilterEnabled_set = true;
                _GetBrokerAccessPolicyRuleCommand.ExcludedClientIPFilterEnabled = value; }
        }

        public String ExcludedClientName
        {
            get { return _GetBrokerAccessPolicyRuleCommand.ExcludedClientName; }
            set { 
                _ExcludedClientName_set = true;
                _GetBrokerAccessPolicyRuleCommand.ExcludedClientName = value; }
        }

        public Boolean ExcludedClientNameFilterEnabled
        {
            get { return _GetBrokerAccessPolicyRuleCommand.ExcludedClientNameFilterEnabled; }
            set { 
                _ExcludedClientNameFilterEnabled_set = true;
                _GetBrokerAccessPolicyRuleCommand.ExcludedClientNameFilterEnabled = value; }
        }

        public Boolean ExcludedSmartAccessFilterEnabled
        {
            get { return _GetBrokerAccessPolicyRuleCommand.ExcludedSmartAccessFilterEnabled; }
            set { 
                _ExcludedSmartAccessFilterEnabled_set = true;
                _GetBrokerAccessPolicyRuleCommand.ExcludedSmartAccessFilterEnabled = value; }
        }

        public String ExcludedSmartAccessTag
        {
            get { return _GetBrokerAccessPolicyRuleCommand.ExcludedSmartAccessTag; }
            set { 
                _ExcludedSmartAccessTag_set = true;
                _GetBrokerAccessPolicyRuleCommand.ExcludedSmartAccessTag = value; }
        }

        /// <summary>
        /// Holds an SDK User object; Command passes whatever object this getter returns at the
        /// moment Command is read.
        /// </summary>
        public Citrix.Broker.Admin.SDK.User ExcludedUser
        {
            get { return _GetBrokerAccessPolicyRuleCommand.ExcludedUser; }
            set { 
                _ExcludedUser_set = true;
                _GetBrokerAccessPolicyRuleCommand.ExcludedUser = value; }
        }

        public Boolean ExcludedUserFilterEnabled
        {
            get { return _GetBrokerAccessPolicyRuleCommand.ExcludedUserFilterEnabled; }
            set { 
                _ExcludedUserFilterEnabled_set = true;
                _GetBrokerAccessPolicyRuleCommand.ExcludedUserFilterEnabled = value; }
        }

        public Boolean IncludedClientIPFilterEnabled
        {
            get { return _GetBrokerAccessPolicyRuleCommand.IncludedClientIPFilterEnabled; }
            set { 
                _IncludedClientIPFilterEnabled_set = true;
                _GetBrokerAccessPolicyRuleCommand.IncludedClientIPFilterEnabled = value; }
        }

        public String IncludedClientName
        {
            get { return _GetBrokerAccessPolicyRuleCommand.IncludedClientName; }
            set { 
                _IncludedClientName_set = true;
                _GetBrokerAccessPolicyRuleCommand.IncludedClientName = value; }
        }

        public Boolean IncludedClientNameFilterEnabled
        {
            get { return _GetBrokerAccessPolicyRuleCommand.IncludedClientNameFilterEnabled; }
            set { 
                _IncludedClientNameFilterEnabled_set = true;
                _GetBrokerAccessPolicyRuleCommand.IncludedClientNameFilterEnabled = value; }
        }

        public Boolean IncludedSmartAccessFilterEnabled
        {
            get { return _GetBrokerAccessPolicyRuleCommand.IncludedSmartAccessFilterEnabled; }
            set { 
                _IncludedSmartAccessFilterEnabled_set = true;
                _GetBrokerAccessPolicyRuleCommand.IncludedSmartAccessFilterEnabled = value; }
        }

        public String IncludedSmartAccessTag
        {
            get { return _GetBrokerAccessPolicyRuleCommand.IncludedSmartAccessTag; }
            set { 
                _IncludedSmartAccessTag_set = true;
                _GetBrokerAccessPolicyRuleCommand.IncludedSmartAccessTag = value; }
        }

        public Citrix.Broker.Admin.SDK.User IncludedUser
        {
            get { return _GetBrokerAccessPolicyRuleCommand.IncludedUser; }
            set { 
                _IncludedUser_set = true;
                _GetBrokerAccessPolicyRuleCommand.IncludedUser = value; }
        }

        public Boolean IncludedUserFilterEnabled
        {
            get { return _GetBrokerAccessPolicyRuleCommand.IncludedUserFilterEnabled; }
            set { 
                _IncludedUserFilterEnabled_set = true;
                _GetBrokerAccessPolicyRuleCommand.IncludedUserFilterEnabled = value; }
        }

        public String Metadata
        {
            get { return _GetBrokerAccessPolicyRuleCommand.Metadata; }
            set { 
                _Metadata_set = true;
                _GetBrokerAccessPolicyRuleCommand.Metadata = value; }
        }

        /// <summary>
        /// Only the assignment raises the flag; Command sends whatever array this getter returns at
        /// the time Command is read.
        /// </summary>
        public System.String[] Property
        {
            get { return _GetBrokerAccessPolicyRuleCommand.Property; }
            set { 
                _Property_set = true;
                _GetBrokerAccessPolicyRuleCommand.Property = value; }
        }

        /// <summary>
        /// The stored SwitchParameter is passed as a value, so setting it to a non-present switch
        /// still adds ReturnTotalRecordCount to the command, carrying that value.
        /// </summary>
        public SwitchParameter ReturnTotalRecordCount
        {
            get { return _GetBrokerAccessPolicyRuleCommand.ReturnTotalRecordCount; }
            set { 
                _ReturnTotalRecordCount_set = true;
                _GetBrokerAccessPolicyRuleCommand.ReturnTotalRecordCount = value; }
        }

        /// <summary>
        /// MaxRecordCount and Skip have independent flags: setting Skip = 20 and MaxRecordCount =
        /// 10 adds both, while setting only one adds only that one.
        /// </summary>
        public Int32 MaxRecordCount
        {
            get { return _GetBrokerAccessPolicyRuleCommand.MaxRecordCount; }
            set { 
                _MaxRecordCount_set = true;
                _GetBrokerAccessPolicyRuleCommand.MaxRecordCount = value; }
        }

        public Int32 Skip
        {
            get { return _GetBrokerAccessPolicyRuleCommand.Skip; }
            set { 
                _Skip_set = true;
                _GetBrokerAccessPolicyRuleCommand.Skip = value; }
        }

        public String SortBy
        {
            get { return _GetBrokerAccessPolicyRuleCommand.SortBy; }
            set { 
                _SortBy_set = true;
                _GetBrokerAccessPolicyRuleCommand.SortBy = value; }
        }

        /// <summary>
        /// The filter text is passed through unchanged; nothing in this class checks or escapes it.
        /// </summary>
        public String Filter
        {
            get { return _GetBrokerAccessPolicyRuleCommand.Filter; }
            set { 
                _Filter_set = true;
                _GetBrokerAccessPolicyRuleCommand.Filter = value; }
        }

        public String AdminAddress
        {
            get { return _GetBrokerAccessPolicyRuleCommand.AdminAddress; }
            set { 
                _AdminAddress_set = true;
                _GetBrokerAccessPolicyRuleCommand.AdminAddress = value; }
        }

        /// <summary>
        /// The token is passed as an ordinary string parameter like the others and appears in every
        /// Command built after it is set.
        /// </summary>
        public String BearerToken
        {
            get { return _GetBrokerAccessPolicyRuleCommand.BearerToken; }
            set { 
                _BearerToken_set = true;
                _GetBrokerAccessPolicyRuleCommand.BearerToken = value; }
        }
        #endregion

        /// <summary>
        /// Delegates to ConvertToCollection, which returns an empty collection for null or empty
        /// input and drops any item whose base object is not a T, so the result can hold fewer
        /// items than psObjects.
        /// </summary>
        public Collection<T> ConvertResult(Collection<PSObject> psObjects)
        {
            return psObjects.ConvertToCollection<T>();
        }

        /// <summary>
        /// Builds a new Command on every read, so two reads give two separate objects, each
        /// reflecting the properties at that moment. Setting a property twice still yields one
        /// parameter, carrying the last value.
        /// </summary>
        public Command Command
        {
            get {
                
                // The cmdlet is named by string, so it must be resolvable in whatever runspace
                // later runs it; this class does not load any snap-in or module itself.
                var cmd = new Command("Get-BrokerAccessPolicyRule");

                // Parameters are added in this fixed order, not in the order the properties were
                // set: setting Name and then Uid still yields Uid followed by Name. Each string
                // must match the cmdlet's parameter name exactly, since names are not checked
                // here.
                if (_Uid_set) cmd.Parameters.Add("Uid", Uid);
                if (_Name_set) cmd.Parameters.Add("Name", Name);
                if (_AllowedConnections_set) cmd.Parameters.Add("AllowedConnections", AllowedConnections);
                if (_AllowedUsers_set) cmd.Parameters.Add("AllowedUsers", AllowedUsers);
                if (_Description_set) cmd.Parameters.Add("Description", Description);
                if (_DesktopGroupName_set) cmd.Parameters.Add("DesktopGroupName", DesktopGroupName);
                if (_DesktopGroupUid_set) cmd.Parameters.Add("DesktopGroupUid", DesktopGroupUid);
                if (_Enabled_set) cmd.Parameters.Add("Enabled", Enabled);
                if (_ExcludedClientIPFilterEnabled_set) cmd.Parameters.Add("ExcludedClientIPFilterEnabled", ExcludedClientIPFilterEnabled);
                if (_ExcludedClientName_set) cmd.Parameters.Add("ExcludedClientName", ExcludedClientName);
                if (_ExcludedClientNameFilterEnabled_set) cmd.Parameters.Add("ExcludedClientNameFilterEnabled", ExcludedClientNameFilterEnabled);
                if (_ExcludedSmartAccessFilterEnabled_set) cmd.Parameters.Add("ExcludedSmartAccessFilterEnabled", ExcludedSmartAccessFilterEnabled);
                if (_ExcludedSmartAccessTag_set) cmd.Parameters.Add("ExcludedSmartAccessTag", ExcludedSmartAccessTag);
                if (_ExcludedUser_set) cmd.Parameters.Add("ExcludedUser", ExcludedUser);
                if (_ExcludedUserFilterEnabled_set) cmd.Parameters.Add("ExcludedUserFilterEnabled", ExcludedUserFilterEnabled);
                if (_IncludedClientIPFilterEnabled_set) cmd.Parameters.Add("IncludedClientIPFilterEnabled", IncludedClientIPFilterEnabled);
                if (_IncludedClientName_set) cmd.Parameters.Add("IncludedClientName", IncludedClientName);
                if (_IncludedClientNameFilterEnabled_set) cmd.Parameters.Add("IncludedClientNameFilterEnabled", IncludedClientNameFilterEnabled);
                if (_IncludedSmartAccessFilterEnabled_set) cmd.Parameters.Add("IncludedSmartAccessFilterEnabled", IncludedSmartAccessFilterEnabled);
                if (_IncludedSmartAccessTag_set) cmd.Parameters.Add("IncludedSmartAccessTag", IncludedSmartAccessTag);
                if (_IncludedUser_set) cmd.Parameters.Add("IncludedUser", IncludedUser);
                if (_IncludedUserFilterEnabled_set) cmd.Parameters.Add("IncludedUserFilterEnabled", IncludedUserFilterEnabled);
                if (_Metadata_set) cmd.Parameters.Add("Metadata", Metadata);
                if (_Property_set) cmd.Parameters.Add("Property", Property);
                if (_ReturnTotalRecordCount_set) cmd.Parameters.Add("ReturnTotalRecordCount", ReturnTotalRecordCount);
                if (_MaxRecordCount_set) cmd.Parameters.Add("MaxRecordCount", MaxRecordCount);
                if (_Skip_set) cmd.Parameters.Add("Skip", Skip);
                if (_SortBy_set) cmd.Parameters.Add("SortBy", SortBy);
                if (_Filter_set) cmd.Parameters.Add("Filter", Filter);
                if (_AdminAddress_set) cmd.Parameters.Add("AdminAddress", AdminAddress);
                if (_BearerToken_set) cmd.Parameters.Add("BearerToken", BearerToken);

                // The command is not run here; the caller runs it in a runspace and passes the
                // output to ConvertResult.
                return cmd;
            }
        }
    }  
}
