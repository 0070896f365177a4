/*
 * Joins Broker SDK objects with the agent's XaDesktopGroup and AclUser records. It works out which
 * desktop groups serve an application, builds per-application-group user lists, and gathers an
 * application's users from those lists. Application groups arrive typed as object and are cast to
 * IList<ApplicationGroup>, so any other type throws InvalidCastException. The dictionary built by
 * GetApplicationGroupUsers is keyed by group UUID, which is the shape GetUsersFromReflection
 * reads.
 */
using System.Collections.Generic;
using System.Linq;

namespace Welrotec.Compliance.Importer.XenAppAgent.DataProviders
{
	public static class CitrixReflectionFunctions
	{
		public static IEnumerable<XaDesktopGroup> AddServersForAppGroups(Citrix.Broker.Admin.SDK.Application app, IList<XaDesktopGroup> desktopGroups, object applicationGroups, IEnumerable<XaDesktopGroup> applicationDesktopGroups)
		{
			// appGroups is a deferred query and is re-evaluated for each desktop group tested
			// below.
			var appGroups = ((IList<Citrix.Broker.Admin.SDK.ApplicationGroup>)applicationGroups).Where(x => app.AssociatedApplicationGroupUids.Contains(x.Uid));
			// A group is kept if it is linked to the app directly or through one of its
			// application groups, and it also has a non-null DesktopGroupUuid. The result is lazy.
			applicationDesktopGroups =
				desktopGroups.Where(
					grp =>
						(app.AssociatedDesktopGroupUids.Contains(grp.DesktopGroupUid) ||
						 appGroups.Any(x => x.AssociatedDesktopGroupUids.Contains(grp.DesktopGroupUid)))
						&& grp.DesktopGroupUuid != null);
			return applicationDesktopGroups;
		}

		public static Dictionary<System.Guid, List<AclUser>> GetApplicationGroupUsers(object appGrpList, IList<Citrix.Broker.Admin.SDK.User> allUsers, Dictionary<System.Guid, List<AclUser>> desktopGroupUsers)
		{
			Dictionary<System.Guid, List<AclUser>> applicationGroupUsers = new Dictionary<System.Guid, List<AclUser>>();
			IList<Citrix.Broker.Admin.SDK.ApplicationGroup> applicationGroups =(IList<Citrix.Broker.Admin.SDK.ApplicationGroup>) appGrpList;
			foreach (Citrix.Broker.Admin.SDK.ApplicationGroup ag in applicationGroups.ToList())
			{
				var appGrpUsers = new List<AclUser>();

				// Without a user filter the list starts empty and is filled only from the
				// associated desktop groups.
				if (ag.UserFilterEnabled)
				{	
					var filteredUsers = allUsers.Where(x => ag.AssociatedUserNames.Contains(x.Name)).ToList();
					appGrpUsers = XenAppDataProvider.GetAclUsers(filteredUsers, null, ag.UUID);
				}
	
				foreach (System.Guid desktopGroupUid in ag.AssociatedDesktopGroupUUIDs)
				{
					var desktopUsers = new List<AclUser>();
					// On a missing key TryGetValue sets desktopUsers to null, which the check
					// below handles.
					desktopGroupUsers.TryGetValue(desktopGroupUid, out desktopUsers);					
					
					if (desktopUsers != null && desktopUsers.Count() != 0)
					{
						foreach (var u in desktopUsers)
						{
							// Each desktop-group user is copied and tagged with this group's UUID,
							// so a user linked through two desktop groups appears twice.
							appGrpUsers.Add(new AclUser(u) { ApplicationGroupID = ag.UUID });
						}
					}
				}
				// Dictionary.Add throws ArgumentException if two application groups share a UUID.
				applicationGroupUsers.Add(ag.UUID, appGrpUsers);
			}
			return applicationGroupUsers;
		}

		public static void GetUsersFromReflection(Citrix.Broker.Admin.SDK.Application app, Dictionary<System.Guid, List<AclUser>> AppGroupUsersIndexed, List<AclUser> appUsers)
		{
			// appUsers is extended in place with the same AclUser instances held in the index, not
			// with copies.
			if (app.AssociatedApplicationGroupUUIDs.Count() != 0)
			{
				foreach (System.Guid appGrpUuid in app.AssociatedApplicationGroupUUIDs)
				{
					var appGrp = new List<AclUser>();
					AppGroupUsersIndexed.TryGetValue(appGrpUuid, out appGrp);
					if (appGrp != null && appGrp.Count != 0)
					{
						foreach (var u in appGrp)
						{
							appUsers.Add(u);
						}
					}
				}
			}
		}
	}
}
