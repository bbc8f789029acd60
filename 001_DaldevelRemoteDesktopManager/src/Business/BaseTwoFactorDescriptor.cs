/*
 * Supplies the default two-factor behaviour: the method is configurable, supports server mode
 * only, and both Configure and validation return false. Subclasses override the mode flags and the
 * methods they actually support.
 */
using System;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    public abstract class BaseTwoFactorDescriptor
    {
        public TwoFactorAuthenticationType AuthenticationType { get; protected set; }
        /// <summary>
        /// Set during server-mode initialization and passed to the UI by the subclasses' Configure.
        /// </summary>
        public bool CanConfigureLater { get; set; }

        public virtual bool IsConfigurable => true;

        public string Name { get; protected set; }

        public virtual bool SupportApplicationMode => false;

        public virtual bool SupportDataSourceMode => false;

        public virtual bool SupportServerMode => true;

        public virtual bool Configure(TwoFactorInfo info, ISecurityManager manager, Guid userID)
        {
            return false;
        }

        public virtual void InitializeDataSourceMode(BaseConnectionDataSource dataSource, TwoFactorInfo info) { }

        /// <summary>
        /// Here CanConfigureLater is set on every call, while the overrides in this namespace set
        /// it only when a user name is given.
        /// </summary>
        public virtual void InitializeServerMode(string userInfoID, TwoFactorInfo info, ISecurityManager manager)
        {
            CanConfigureLater = true;
        }
        /// <summary>
        /// A false default means validation fails in any mode a descriptor does not override.
        /// </summary>
        public virtual bool ValidateApplicationMode() { return false; }

        public virtual bool ValidateDataSourceMode(TwoFactorInfo info, BaseConnectionDataSource dataSource) { return false; }
    }
}
