/*
 * Builds a PowerShell New-BrokerHostingPowerAction command from only the options a caller has
 * explicitly assigned, and converts the command's output into a typed collection. Setters store
 * each value on a private SDK command instance and raise a per-option flag. The Command getter
 * adds a parameter for each raised flag in a fixed order. Properties must be set before Command is
 * read, and ConvertResult drops output items whose base object is not a T.
 */
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Citrix.Broker.Admin.SDK;
using System.Collections.ObjectModel;
using Welrotec.Compliance.Importer.XenAppAgent;

namespace Welrotec.Compliance.Importer.XenAppAgent {
    public class NewBrokerHostingPowerActionCommandWrapper<T> : ICommandWrapper<T>
    {   
        #region data members
        private NewBrokerHostingPowerActionCommand _NewBrokerHostingPowerActionCommand;
        
        /// <summary>
        /// Each flag records only that a setter ran, so ActualPriority = 0 still adds
        /// ActualPriority with value 0.
        /// </summary>
        private Boolean _Action_set;
        private Boolean _ActualPriority_set;
        private Boolean _MachineName_set;
        private Boolean _LoggingId_set;
        private Boolean _AdminAddress_set;
        private Boolean _BearerToken_set;
        #endregion data members

        public NewBrokerHostingPowerActionCommandWrapper()
        {
            _NewBrokerHostingPowerActionCommand = new NewBrokerHostingPowerActionCommand();
        }

        #region Properties
        public Citrix.Broker.Admin.SDK.PowerManagementAction Action
        {
            get { return _NewBrokerHostingPowerActionCommand.Action; }
            set { 
                _Action_set = true;
                _NewBrokerHostingPowerActionCommand.Action = value; }
        }

        public Int32 ActualPriority
        {
            get { return _NewBrokerHostingPowerActionCommand.ActualPriority; }
            set { 
                _ActualPriority_set = true;
                _NewBrokerHostingPowerActionCommand.ActualPriority = value; }
        }

        public String MachineName
        {
            get { return _NewBrokerHostingPowerActionCommand.MachineName; }
            set { 
                _MachineName_set = true;
                _NewBrokerHostingPowerActionCommand.MachineName = value; }
        }

        /// <summary>
        /// LoggingId is nullable, so assigning null raises the flag and Command adds LoggingId with
        /// a null value instead of leaving it out.
        /// </summary>
        public System.Nullable<Guid> LoggingId
        {
            get { return _NewBrokerHostingPowerActionCommand.LoggingId; }
            set { 
                _LoggingId_set = true;
                _NewBrokerHostingPowerActionCommand.LoggingId = value; }
        }

        public String AdminAddress
        {
            get { return _NewBrokerHostingPowerActionCommand.AdminAddress; }
            set { 
                _AdminAddress_set = true;
                _NewBrokerHostingPowerActionCommand.AdminAddress = value; }
        }

        public String BearerToken
        {
            get { return _NewBrokerHostingPowerActionCommand.BearerToken; }
            set { 
                _BearerToken_set = true;
                _NewBrokerHostingPowerActionCommand.BearerToken = value; }
        }
        #endregion

        public Collection<T> ConvertResult(Collection<PSObject> psObjects)
        {
            return psObjects.ConvertToCollection<T>();
        }

        /// <summary>
        /// Creates a fresh command on each read, so it reflects the latest assigned values; nothing
        /// is started here until a caller runs the returned command.
        /// </summary>
        public Command Command
        {
            get {
                
                var cmd = new Command("New-BrokerHostingPowerAction");

                if (_Action_set) cmd.Parameters.Add("Action", Action);
                if (_ActualPriority_set) cmd.Parameters.Add("ActualPriority", ActualPriority);
                if (_MachineName_set) cmd.Parameters.Add("MachineName", MachineName);
                if (_LoggingId_set) cmd.Parameters.Add("LoggingId", LoggingId);
                if (_AdminAddress_set) cmd.Parameters.Add("AdminAddress", AdminAddress);
                if (_BearerToken_set) cmd.Parameters.Add("BearerToken", BearerToken);

                return cmd;
            }
        }
    }  
}
