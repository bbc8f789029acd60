/*
 * Describes Azure MFA as a two-factor option. Initialize stores a user name, and Configure later
 * copies it into the TwoFactorInfo before handing off to the UI service's Azure MFA setup. Server
 * mode instead writes the given user name straight into the info and allows configuring later.
 */
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Resources;
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AzureMFATwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        public AzureMFATwoFactorDescriptor()
        {
            Name = BusinessResources.TwoFactorAuthenticationType_AzureMFA;
            AuthenticationType = TwoFactorAuthenticationType.AzureMFA;
        }

        private string UserName { get; set; }

        /// <summary>
        /// Returns false for null info without opening any UI.
        /// </summary>
        public override bool Configure(TwoFactorInfo info, ISecurityManager manager, Guid userID)
        {
            if (info == null)
            {
                return false;
            }

            // If Initialize was never called, AccountName is set to null here.
            info.AccountName = UserName;
            return UIService.ConfigureAzureMFA(info, CanConfigureLater);
        }

        public void Initialize(string userName)
        {
            UserName = userName;
        }

        /// <summary>
        /// An empty or null user name returns at once, leaving both the info and CanConfigureLater
        /// unchanged.
        /// </summary>
        public override void InitializeServerMode(string userName, TwoFactorInfo info, ISecurityManager manager)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return;
            }

            CanConfigureLater = true;
            info.AuthenticationType = TwoFactorAuthenticationType.AzureMFA;
            info.AccountName = userName;
        }
    }
}
