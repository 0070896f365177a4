/*
 * Builds a PowerShell Command for Get-BrokerSite that carries only the parameters a caller has
 * assigned, and converts the returned objects to T. Each property stores its value in an SDK
 * cmdlet instance that is never run itself, and a paired flag records that it was assigned. The
 * Command getter reads those flags to choose which parameters to add, so properties must be set
 * before Command is read; running the command happens outside this code.
 */
using Citrix.Broker.Admin.SDK;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
    /// <summary>
    /// This class exposes "Get-BrokerSite" in a way that allows
    /// us to use it as a command wrapper in Welrotec commands.
    /// </summary>
    public class GetBrokerSiteCommandWrapper<T> : ICommandWrapper<T>
    {
        // The wrapped command:
        private GetBrokerSiteCommand _GetBrokerSiteCommand;

        public GetBrokerSiteCommandWrapper()
        {
            _GetBrokerSiteCommand = new GetBrokerSiteCommand();
        }

#region parameters
        /// <summary>
        /// Set by any assignment, even of false, so an explicit false is still sent; it is never
        /// cleared again.
        /// </summary>
        private bool _ReuseMachinesWithoutShutdownInOutageAllowed_set = false;
        public bool ReuseMachinesWithoutShutdownInOutageAllowed
        {
            get { return _GetBrokerSiteCommand.ReuseMachinesWithoutShutdownInOutageAllowed; }
            set { _ReuseMachinesWithoutShutdownInOutageAllowed_set = true; _GetBrokerSiteCommand.ReuseMachinesWithoutShutdownInOutageAllowed = value; }
        }

        private bool _AdminAddress_set = false;
        public string AdminAddress
        {
            get { return _GetBrokerSiteCommand.AdminAddress; }
            set { _AdminAddress_set = true; _GetBrokerSiteCommand.AdminAddress = value; }
        }

        private bool _BearerToken_set = false;
        public string BearerToken
        {
            get { return _GetBrokerSiteCommand.BearerToken; }
            set { _BearerToken_set = true; _GetBrokerSiteCommand.BearerToken = value; }
        }

#endregion
        public Collection<T> ConvertResult(Collection<PSObject> psObjects)
        {
            return psObjects.ConvertToCollection<T>();
        }

        public Command Command
        {
            get
            {
                // A new Command is built on every read, so a property changed later shows up only
                // in Commands read after the change.
                Command command = new Command("Get-BrokerSite");

                if (_ReuseMachinesWithoutShutdownInOutageAllowed_set) { command.Parameters.Add("ReuseMachinesWithoutShutdownInOutageAllowed", ReuseMachinesWithoutShutdownInOutageAllowed); }
                if (_AdminAddress_set) { command.Parameters.Add("AdminAddress", AdminAddress); }
                if (_BearerToken_set) { command.Parameters.Add("BearerToken", BearerToken); }

                return command;
            }
        }
    }
}
