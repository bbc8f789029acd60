// Stand-in for the team server's web API client (Daldevel.Server): its security groups and the users' passwords, from the local server store.
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
    /// <summary>
    /// The security groups of the server and the users assigned to them, which only
    /// administrators change; and the password of the signed-in user.
    /// </summary>
    public partial class RDMSWebApiClient
    {
        /// <summary>
        /// Gives the signed-in user a new password.
        /// </summary>
        public bool ChangePassword(string newPassword)
        {
            if (string.IsNullOrEmpty(newPassword))
            {
                return false;
            }

            return this.Write((data, user) =>
            {
                LocalServerStore.SetPassword(user, newPassword);
                return true;
            });
        }

        /// <summary>
        /// Removes the security group; the entries placed in it are left in none.
        /// </summary>
        public bool DeleteGroupInfo(Guid groupInfoID)
        {
            return this.Write((data, user) =>
            {
                RequireAdministrator(user);
                if (data.Groups.RemoveAll(g => g.ID == groupInfoID) == 0)
                {
                    return false;
                }

                data.Users.ForEach(u => u.GroupIDs.Remove(groupInfoID));
                foreach (var entry in data.Entries.Where(e => e.Info.SecurityGroup == groupInfoID))
                {
                    entry.Info.SecurityGroup = Guid.Empty;
                    entry.Version = ++data.Version;
                }

                data.CacheID = Guid.NewGuid();
                return true;
            });
        }

        public GroupInfoEntity[] GetGroupInfos() => this.Read((data, user) => data.Groups.Select(Clone).ToArray());

        /// <summary>
        /// The security groups the user is assigned to; other users' only for an administrator.
        /// </summary>
        public Guid[] GetUserGroupInfos(Guid userInfoID)
        {
            return this.Read((data, user) =>
            {
                if (userInfoID != user.ID)
                {
                    RequireAdministrator(user);
                }

                return data.Users.FirstOrDefault(u => u.ID == userInfoID)?.GroupIDs.ToArray() ?? Array.Empty<Guid>();
            });
        }

        /// <summary>
        /// Adds the security group, or saves the one of the same ID. Names are unique.
        /// </summary>
        public SaveDataRowResult SaveGroupInfo(GroupInfoEntity groupInfo)
        {
            return this.Write((data, user) =>
            {
                RequireAdministrator(user);
                if (string.IsNullOrWhiteSpace(groupInfo.Name) || data.Groups.Any(g => g.ID != groupInfo.ID && string.Equals(g.Name, groupInfo.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    return SaveDataRowResult.Failed;
                }

                var index = data.Groups.FindIndex(g => g.ID == groupInfo.ID);
                if (index < 0)
                {
                    data.Groups.Add(Clone(groupInfo));
                    return SaveDataRowResult.Added;
                }

                data.Groups[index] = Clone(groupInfo);
                return SaveDataRowResult.Modified;
            });
        }

        /// <summary>
        /// Makes the users the ones assigned to the security group.
        /// </summary>
        public void SaveGroupInfoUsers(Guid groupInfoID, Guid[] userInfoIDs)
        {
            this.Write((data, user) =>
            {
                RequireAdministrator(user);
                if (data.Groups.All(g => g.ID != groupInfoID))
                {
                    throw new KeyNotFoundException("No such security group.");
                }

                foreach (var stored in data.Users)
                {
                    stored.GroupIDs.Remove(groupInfoID);
                    if (userInfoIDs.Contains(stored.ID))
                    {
                        stored.GroupIDs.Add(groupInfoID);
                    }
                }

                data.CacheID = Guid.NewGuid();
                return true;
            });
        }
    }
}
