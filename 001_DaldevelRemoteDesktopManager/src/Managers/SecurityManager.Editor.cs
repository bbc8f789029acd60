using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class SecurityManager
    {
        /// <summary>
        /// The users, roles and security groups of the current data source.
        /// </summary>
        internal static ISecurityManager DefaultManager => DataSourceService.DataSource?.Security;

        /// <summary>
        /// The name of the security group among the groups given; empty when it is not there.
        /// </summary>
        internal static string GetSecurityGroupName(Guid securityGroupID, GroupInfoEntity[] groupInfos)
            => groupInfos?.FirstOrDefault(info => info.ID == securityGroupID)?.Name ?? string.Empty;
    }
}
