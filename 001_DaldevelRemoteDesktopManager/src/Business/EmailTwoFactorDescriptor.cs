/*
 * Handles email-based two-factor authentication for an RDMS security server. Server-mode
 * initialization does four things: it looks up the user's email, generates a new secret, derives a
 * validation code from it using the server's email interval, and allows configuring later.
 * SendConfigurationTwoFactorEmail asks the server to email a code for that key. Configure stores
 * the manager, account and info, and opens the email authenticator UI. With any other data source
 * the email lookup gives an empty string, the interval is 0, and no email is sent.
 */
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Resources;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class EmailTwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        public EmailTwoFactorDescriptor()
        {
            Name = BusinessResources.TwoFactorAuthenticationType_Email;
            AuthenticationType = TwoFactorAuthenticationType.Email;
        }

        /// <summary>
        /// Static, so the value is shared by all instances; the last Configure call sets it.
        /// </summary>
        public static string Account { get; private set; }

        public override bool IsConfigurable => false;

        public override bool SupportServerMode => true;

        public TwoFactorInfo TwoFactorUserInfo { get; private set; }

        /// <summary>
        /// Static and shared across instances; the last Configure or InitializeServerMode call
        /// wins.
        /// </summary>
        private static ISecurityManager Manager { get; set; }

        public static void SendConfigurationTwoFactorEmail(TwoFactorInfo info, Guid userID, ISecurityManager manager)
        {
            // No email is sent unless the data source is an RDMS security server and the info has
            // an account name.
            if (ConnectionService.DataSource.DataSourceType != DataSourceType.RDMSSecurityServer)
            {
                return;
            }

            if (string.IsNullOrEmpty(info.AccountName))
            {
                return;
            }

            var rdmsDataSource = (RDMSConnectionDataSource)ConnectionService.DataSource;

            // With a known user ID, the email goes to that user with the account name and key.
            // With an empty ID, the other overload is called with an empty string and the key.
            if (userID != Guid.Empty)
            {
                rdmsDataSource.Client.SendValidationCodeEmail(userID, info.AccountName, info.Key);
            }
            else
            {
                rdmsDataSource.Client.SendValidationCodeEmail(string.Empty, info.Key);
            }
        }

        public override bool Configure(TwoFactorInfo info, ISecurityManager manager, Guid userID)
        {
            if (info == null)
            {
                return false;
            }

            Manager = manager;
            Account = info.AccountName;
            TwoFactorUserInfo = info;

            return UIService.ConfigureEmailAuthenticator(info, manager, CanConfigureLater);
        }

        /// <summary>
        /// Unlike the Duo descriptor, this stores nothing on the instance. A null data source
        /// leaves the info unchanged.
        /// </summary>
        public override void InitializeDataSourceMode(BaseConnectionDataSource dataSource, TwoFactorInfo info)
        {
            if (dataSource == null)
            {
                return;
            }

            info.AuthenticationType = TwoFactorAuthenticationType.Email;
            info.AccountName = dataSource.ID.ToString().ToUpperInvariant();
        }

        public override void InitializeServerMode(string userInfoID, TwoFactorInfo info, ISecurityManager manager)
        {
            if (string.IsNullOrEmpty(userInfoID))
            {
                return;
            }

            Manager = manager;
            CanConfigureLater = true;
            info.AuthenticationType = TwoFactorAuthenticationType.Email;
            // Can be an empty string, or null when no user has this ID. A userInfoID that is not a
            // GUID string makes new Guid throw FormatException.
            info.AccountName = GetUserInfoEmail(userInfoID);
            // The key must be generated before the validation code, because the code is derived
            // from the key and the server's interval.
            info.Key = GoogleAuthenticatorManager.GenerateSecret();
            info.ValidationCode = GoogleAuthenticatorManager.GetPassword(info.Key, GetTwoFactorEmailInterval());
        }

        public override bool ValidateDataSourceMode(TwoFactorInfo info, BaseConnectionDataSource dataSource)
        {
            return Validate(info.Key, info.AccountName);
        }

        private static int GetTwoFactorEmailInterval()
        {
            // Only an RDMS security server supplies an interval; every other data source gives 0.
            if (ConnectionService.DataSource.DataSourceType == DataSourceType.RDMSSecurityServer)
            {
                return ((RDMSConnectionDataSource)ConnectionService.DataSource).Client.GetTwoFactorEmailInterval();
            }

            return 0;
        }

        private static bool Validate(string token, string email)
        {
            return false;
        }

        private string GetUserInfoEmail(string userInfoId)
        {
            if (ConnectionService.DataSource.DataSourceType == DataSourceType.RDMSSecurityServer)
            {
                var id = new Guid(userInfoId);
                return ConnectionService.DataSource.Security.GetUsers().Where(u => u.UserSecurity.ID == id)
                    .Select(u => u.UserAccount.Email).FirstOrDefault();
            }

            return string.Empty;
        }
    }
}
