/*
 * Pairs a PowerShell Command with a converter that turns its PSObject output into typed T items.
 */
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace Welrotec.Compliance.Importer.XenAppAgent
{
	public interface ICommandWrapper<T>
	{
		Collection<T> ConvertResult(Collection<PSObject> psObjects);
		Command Command { get; }
	}
}
