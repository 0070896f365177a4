/*
 * Holds one PowerShell runspace for the process and runs each command wrapper's command in it,
 * returning the wrapper's conversion of the raw output. The runspace is built and opened in the
 * private constructor, run once when the static Instance is initialised, so
 * GlobalSettings.SnapinDllPath must be set before that point to have any effect.
 */
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Citrix.Broker.Admin.SDK;

namespace Welrotec.Compliance.Importer.XenAppAgent.DataProviders
{
    /// <summary>
    /// Runs the Broker cmdlets in one PowerShell runspace that has the snap-in assembly
    /// (GlobalSettings.SnapinDllPath, else the BrokerSnapin the agent is built with) imported.
    /// </summary>
    public sealed class CitrixCommandExecuter
    {
        public static readonly CitrixCommandExecuter Instance = new CitrixCommandExecuter();

        private readonly Runspace m_Runspace;

        private CitrixCommandExecuter()
        {
            InitialSessionState state = InitialSessionState.CreateDefault();
            state.ImportPSModule(new[] { GlobalSettings.SnapinDllPath ?? typeof(Site).Assembly.Location });
            // Makes a failure to import the module throw from Open instead of leaving a runspace
            // without the cmdlets.
            state.ThrowOnRunspaceOpenError = true;
            m_Runspace = RunspaceFactory.CreateRunspace(state);
            m_Runspace.Open();
        }

        public Collection<T> ExecuteCommand<T>(ICommandWrapper<T> p_Wrapper)
        {
            using (PowerShell shell = PowerShell.Create())
            {
                // Each call gets a fresh PowerShell pipeline but shares the single runspace, and
                // the pipeline is disposed after Invoke returns.
                shell.Runspace = m_Runspace;
                shell.Commands.AddCommand(p_Wrapper.Command);
                return p_Wrapper.ConvertResult(shell.Invoke());
            }
        }
    }
}
