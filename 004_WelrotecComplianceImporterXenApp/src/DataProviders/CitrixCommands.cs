/*
 * Static helpers that query a Citrix broker at a given admin address through the Broker Admin SDK.
 * Each method builds one typed command wrapper, sets its filters, and passes it to the shared
 * CitrixCommandExecuter.Instance, which returns the converted results. The list queries set
 * MaxRecordCount to 100000000 so that large sites are not cut off at a smaller record limit.
 */
using System.Collections.Generic;
using System.Linq;
using Citrix.Broker.Admin.SDK;

namespace Welrotec.Compliance.Importer.XenAppAgent.DataProviders
{
	public static class CitrixCommands
	{
		public static IList<ApplicationGroup> GetXenAppApplicationGroups(string adminAddress)
		{
			// Enabled = true limits the result to enabled application groups, so disabled groups
			// never reach the caller.
			var cmd = new GetBrokerApplicationGroupCommandWrapper<ApplicationGroup>
			{
				AdminAddress = adminAddress,
				Enabled = true,
				MaxRecordCount = 100000000,
			};
			return CitrixCommandExecuter.Instance.ExecuteCommand(cmd);
		}

		public static Site GetXenAppSite(string adminAddress)
		{
			var cmd = new GetBrokerSiteCommandWrapper<Site>
			{
				AdminAddress = adminAddress,
			};
			var site = CitrixCommandExecuter.Instance.ExecuteCommand(cmd);
			// A site query is expected to yield a single Site; FirstOrDefault returns null when
			// the broker returns none.
			return site.FirstOrDefault();
		}

		public static IList<User> GetXenAppUsers(string adminAddress)
		{
			var cmd = new GetBrokerUserCommandWrapper<User>
			{
				AdminAddress = adminAddress,
				MaxRecordCount = 100000000,
			};
			return CitrixCommandExecuter.Instance.ExecuteCommand(cmd);
		}

		public static IList<AccessPolicyRule> GetXenAppAccessPolicyRules(string adminAddress)
		{
			// Only enabled access policy rules are fetched, the same filter the application and
			// desktop group queries use.
			var cmd = new GetBrokerAccessPolicyRuleCommandWrapper<AccessPolicyRule>
			{
				AdminAddress = adminAddress,
				Enabled = true,
				MaxRecordCount = 100000000,
			};
			return CitrixCommandExecuter.Instance.ExecuteCommand(cmd);
		}

		public static IList<DesktopGroup> GetXenAppDesktopGroups(string adminAddress)
		{
			var cmd = new GetBrokerDesktopGroupCommandWrapper<DesktopGroup>
			{
				AdminAddress = adminAddress,
				Enabled = true,
				MaxRecordCount = 100000000,
			};
			return CitrixCommandExecuter.Instance.ExecuteCommand(cmd);
		}

		public static IList<Application> GetXenAppApplications(string adminAddress)
		{
			var cmd = new GetBrokerApplicationCommandWrapper<Application>
			{
				AdminAddress = adminAddress,
				MaxRecordCount = 100000000,
			};
			return CitrixCommandExecuter.Instance.ExecuteCommand(cmd);
		}

		public static IList<Desktop> GetXenAppDesktops(string adminAddress)
		{
			var cmd = new GetBrokerDesktopCommandWrapper<Desktop>
			{
				AdminAddress = adminAddress,
				MaxRecordCount = 100000000
			};
			return CitrixCommandExecuter.Instance.ExecuteCommand(cmd);
		}

		public static Machine GetMachineByUid(int uid, string adminAddress)
		{
			var cmd = new GetBrokerMachineCommandWrapper<Machine>
			{
				AdminAddress = adminAddress,
				Uid = uid
			};
			var machines = CitrixCommandExecuter.Instance.ExecuteCommand(cmd);
			// Filtering on Uid should match at most one machine; the first is returned, or null
			// when none matches.
			if(machines.Any())
			{
				return machines[0];
			}

			return null;
		}
        
		public static void PowerOnMachine(string machineName, string adminAddress)
		{
			// The power action's output is not read, so object serves as the result type and the
			// returned collection is discarded.
			var cmd = new NewBrokerHostingPowerActionCommandWrapper<object>
			{
				AdminAddress = adminAddress,
				MachineName = machineName,
				Action = PowerManagementAction.TurnOn
			};
			CitrixCommandExecuter.Instance.ExecuteCommand(cmd);
		}
	}
}
