/*
 * Builds a PowerShell Command for Get-BrokerUser from whichever of its lookup, paging and
 * connection parameters were assigned, and converts the cmdlet's output to T. Every property
 * writes into an SDK cmdlet object used only as storage and sets a matching flag. The Command
 * getter adds one parameter per set flag, so unassigned parameters are left to the cmdlet's own
 * defaults. Properties must be assigned before Command is read, and ConvertResult only converts
 * output that was produced elsewhere; it runs nothing.
 */
using Citrix.Broker.Admin.SDK;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    /// <summary>
    /// This class exposes "Get-BrokerUser" in a way that allows
    /// us to use it as a command wrapper in Welrotec commands.
    /// </summary>
    public class GetBrokerUserCommandWrapper<T> : ICommandWrapper<T>
    {
        // The wrapped command:
        private GetBrokerUserCommand _GetBrokerUserCommand;

        /// <summary>
        /// The cmdlet instance is created once per wrapper, so all properties of one wrapper share
        /// it and one wrapper describes one query.
        /// </summary>
        public GetBrokerUserCommandWrapper()
        {
            _GetBrokerUserCommand = new GetBrokerUserCommand();
        }

        #region parameters
        /// <summary>
        /// Each _set flag is false until its setter runs and is never reset; assigning null or an
        /// empty string still marks the parameter as set, and the value is sent as assigned.
        /// </summary>
        private bool _SID_set = false;
        public string SID
        {
            get { return _GetBrokerUserCommand.SID; }
            set { _SID_set = true; _GetBrokerUserCommand.SID = value; }
        }

        /// <summary>
        /// String lookups such as Name, FullName and UPN are passed on unchanged, with no trimming
        /// or validation here.
        /// </summary>
        private bool _Name_set = false;
        public string Name
        {
            get { return _GetBrokerUserCommand.Name; }
            set { _Name_set = true; _GetBrokerUserCommand.Name = value; }
        }

        private bool _DirectoryContext_set = false;
        public string DirectoryContext
        {
            get { return _GetBrokerUserCommand.DirectoryContext; }
            set { _DirectoryContext_set = true; _GetBrokerUserCommand.DirectoryContext = value; }
        }

        private bool _FullName_set = false;
        public string FullName
        {
            get { return _GetBrokerUserCommand.FullName; }
            set { _FullName_set = true; _GetBrokerUserCommand.FullName = value; }
        }

        private bool _HomeZoneName_set = false;
        public string HomeZoneName
        {
            get { return _GetBrokerUserCommand.HomeZoneName; }
            set { _HomeZoneName_set = true; _GetBrokerUserCommand.HomeZoneName = value; }
        }

        private bool _HomeZoneUid_set = false;
        /// <summary>
        /// Nullable Guid: assigning null sets the flag, so the parameter is added with a null value
        /// rather than omitted.
        /// </summary>
        public System.Nullable<System.Guid> HomeZoneUid
        {
            get { return _GetBrokerUserCommand.HomeZoneUid; }
            set { _HomeZoneUid_set = true; _GetBrokerUserCommand.HomeZoneUid = value; }
        }

        private bool _IdentityClaims_set = false;
        public string IdentityClaims
        {
            get { return _GetBrokerUserCommand.IdentityClaims; }
            set { _IdentityClaims_set = true; _GetBrokerUserCommand.IdentityClaims = value; }
        }

        private bool _PrimaryClaim_set = false;
        public string PrimaryClaim
        {
            get { return _GetBrokerUserCommand.PrimaryClaim; }
            set { _PrimaryClaim_set = true; _GetBrokerUserCommand.PrimaryClaim = value; }
        }

        private bool _UPN_set = false;
        public string UPN
        {
            get { return _GetBrokerUserCommand.UPN; }
            set { _UPN_set = true; _GetBrokerUserCommand.UPN = value; }
        }

        private bool _ApplicationGroupUid_set = false;
        /// <summary>
        /// The int Uid properties read 0 from the cmdlet object until assigned, but 0 is sent only
        /// if a caller assigns it, because the flag, not the value, decides inclusion.
        /// </summary>
        public int ApplicationGroupUid
        {
            get { return _GetBrokerUserCommand.ApplicationGroupUid; }
            set { _ApplicationGroupUid_set = true; _GetBrokerUserCommand.ApplicationGroupUid = value; }
        }

        private bool _ApplicationUid_set = false;
        public int ApplicationUid
        {
            get { return _GetBrokerUserCommand.ApplicationUid; }
            set { _ApplicationUid_set = true; _GetBrokerUserCommand.ApplicationUid = value; }
        }

        private bool _SessionLingerDesktopGroupUid_set = false;
        public int SessionLingerDesktopGroupUid
        {
            get { return _GetBrokerUserCommand.SessionLingerDesktopGroupUid; }
            set { _SessionLingerDesktopGroupUid_set = true; _GetBrokerUserCommand.SessionLingerDesktopGroupUid = value; }
        }

        private bool _SessionPreLaunchDesktopGroupUid_set = false;
        public int SessionPreLaunchDesktopGroupUid
        {
            get { return _GetBrokerUserCommand.SessionPreLaunchDesktopGroupUid; }
            set { _SessionPreLaunchDesktopGroupUid_set = true; _GetBrokerUserCommand.SessionPreLaunchDesktopGroupUid = value; }
        }

        private bool _MachineUid_set = false;
        public int MachineUid
        {
            get { return _GetBrokerUserCommand.MachineUid; }
            set { _MachineUid_set = true; _GetBrokerUserCommand.MachineUid = value; }
        }

        private bool _PrivateDesktopUid_set = false;
        public int PrivateDesktopUid
        {
            get { return _GetBrokerUserCommand.PrivateDesktopUid; }
            set { _PrivateDesktopUid_set = true; _GetBrokerUserCommand.PrivateDesktopUid = value; }
        }

        private bool _Property_set = false;
        public string[] Property
        {
            get { return _GetBrokerUserCommand.Property; }
            set { _Property_set = true; _GetBrokerUserCommand.Property = value;}
        }

        private bool _ReturnTotalRecordCount_set = false;
        /// <summary>
        /// A SwitchParameter is added whenever it was assigned, so assigning a false switch still
        /// puts ReturnTotalRecordCount on the command, holding false.
        /// </summary>
        public SwitchParameter ReturnTotalRecordCount
        {
            get { return _GetBrokerUserCommand.ReturnTotalRecordCount; }
            set { _ReturnTotalRecordCount_set = true; _GetBrokerUserCommand.ReturnTotalRecordCount = value;}
        }

        private bool _MaxRecordCount_set = false;
        /// <summary>
        /// MaxRecordCount, Skip and SortBy control paging; none of them is sent unless assigned,
        /// which leaves the cmdlet's own defaults in force.
        /// </summary>
        public int MaxRecordCount
        {
            get { return _GetBrokerUserCommand.MaxRecordCount; }
            set { _MaxRecordCount_set = true; _GetBrokerUserCommand.MaxRecordCount = value;}
        }

        private bool _Skip_set = false;
        public int Skip
        {
            get { return _GetBrokerUserCommand.Skip; }
            set { _Skip_set = true; _GetBrokerUserCommand.Skip = value;}
        }

        private bool _SortBy_set = false;
        public string SortBy
        {
            get { return _GetBrokerUserCommand.SortBy; }
            set { _SortBy_set = true; _GetBrokerUserCommand.SortBy = value;}
        }

        private bool _Filter_set = false;
        /// <summary>
        /// The filter text is passed through unchecked.
        /// </summary>
        public string Filter
        {
            get { return _GetBrokerUserCommand.Filter; }
            set { _Filter_set = true; _GetBrokerUserCommand.Filter = value;}
        }

        private bool _AdminAddress_set = false;
        /// <summary>
        /// AdminAddress and BearerToken are connection settings; each goes on the command only
        /// after its setter has run.
        /// </summary>
        public string AdminAddress
        {
            get { return _GetBrokerUserCommand.AdminAddress; }
            set { _AdminAddress_set = true; _GetBrokerUserCommand.AdminAddress = value;}
        }

        private bool _BearerToken_set = false;
        public string BearerToken
        {
            get { return _GetBrokerUserCommand.BearerToken; }
            set { _BearerToken_set = true; _GetBrokerUserCommand.BearerToken = value;}
        }

        #endregion


        /// <summary>
        /// Conversion is left to the ConvertToCollection extension; this method only fixes the
        /// element type to T.
        /// </summary>
        public Collection<T> ConvertResult(Collection<PSObject> psObjects)
        {
            return psObjects.ConvertToCollection<T>();
        }

        public Command Command
        {
            get
            {
                // Parameters are added in the order below, one for each set flag; with no
                // properties assigned, the command has no parameters at all.
                Command command = new Command("Get-BrokerUser");

                // PowerShell binds these parameters by name when the command runs, so each string
                // must keep matching the cmdlet's parameter name even if a property here is
                // renamed.
                if (_SID_set) { command.Parameters.Add("SID", SID); }
                if (_Name_set) { command.Parameters.Add("Name", Name); }
                if (_DirectoryContext_set) { command.Parameters.Add("DirectoryContext", DirectoryContext); }
                if (_FullName_set) { command.Parameters.Add("FullName", FullName); }
                if (_HomeZoneName_set) { command.Parameters.Add("HomeZoneName", HomeZoneName); }
                // HomeZoneUid is added as a boxed nullable, so a null assignment yields a
                // parameter whose value is null.
                if (_HomeZoneUid_set) { command.Parameters.Add("HomeZoneUid", HomeZoneUid); }
                if (_IdentityClaims_set) { command.Parameters.Add("IdentityClaims", IdentityClaims); }
                if (_PrimaryClaim_set) { command.Parameters.Add("PrimaryClaim", PrimaryClaim); }
                if (_UPN_set) { command.Parameters.Add("UPN", UPN); }
                if (_ApplicationGroupUid_set) { command.Parameters.Add("ApplicationGroupUid", ApplicationGroupUid); }
                if (_ApplicationUid_set) { command.Parameters.Add("ApplicationUid", ApplicationUid); }
                if (_SessionLingerDesktopGroupUid_set) { command.Parameters.Add("SessionLingerDesktopGroupUid", SessionLingerDesktopGroupUid); }
                if (_SessionPreLaunchDesktopGroupUid_set) { command.Parameters.Add("SessionPreLaunchDesktopGroupUid", SessionPreLaunchDesktopGroupUid); }
                if (_MachineUid_set) { command.Parameters.Add("MachineUid", MachineUid); }
                if (_PrivateDesktopUid_set) { command.Parameters.Add("PrivateDesktopUid", PrivateDesktopUid); }
                if (_Property_set) { command.Parameters.Add("Property", Property); }
                // The switch goes in as a SwitchParameter value, not as a bare flag, so the cmdlet
                // sees the true or false that was assigned.
                if (_ReturnTotalRecordCount_set) { command.Parameters.Add("ReturnTotalRecordCount", ReturnTotalRecordCount); }
                if (_MaxRecordCount_set) { command.Parameters.Add("MaxRecordCount", MaxRecordCount); }
                if (_Skip_set) { command.Parameters.Add("Skip", Skip); }
                if (_SortBy_set) { command.Parameters.Add("SortBy", SortBy); }
                if (_Filter_set) { command.Parameters.Add("Filter", Filter); }
                if (_AdminAddress_set) { command.Parameters.Add("AdminAddress", AdminAddress); }
                if (_BearerToken_set) { command.Parameters.Add("BearerToken", BearerToken); }

                // Each read returns a new Command; a Command already handed out does not change
                // when properties are set later.
                return command;
            }
        }
    }
}
