/*
 * Contract for a source that produces the ACL application records to import.
 */
using System.Collections.Generic;

namespace Welrotec.Compliance.Importer.XenAppAgent.DataProviders
{
	public interface IXaDataProvider
	{		
		List<AclApplication> GetAclApplications();
	}
}
