namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using global::Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Gtk;
    using KeeperSecurity.Authentication;
    using KeeperSecurity.Authentication.Async;
    using KeeperSecurity.Vault;

    /// <summary>
    /// Signs in to Keeper vaults. The sign-in runs in <see cref="KeeperResolvingWindow"/>; its
    /// prompts tell each other through the progress flags here how far the sign-in has gone, so a
    /// window waiting for a step done elsewhere closes once the sign-in has passed it.
    /// </summary>
    internal static class KeeperManager
    {
        /// <summary>
        /// The name the configuration protection is registered under.
        /// </summary>
        private const string ProtectionName = "KeeperEncryptionAesV2";

        /// <summary>
        /// The key the configuration's secret values are encrypted with.
        /// </summary>
        private const string EncryptionKey = "k7Qm2vX9pL4sR8tWc3Nf";

        private static volatile bool dataKeyReceived;
        private static volatile bool deviceApprovalDone;
        private static volatile bool twoFactorDone;

        internal static bool DataKeyReceived
        {
            get => dataKeyReceived;
            set => dataKeyReceived = value;
        }

        internal static Task<bool> DataKeyTask { get; set; }

        internal static bool DeviceApprovalDone
        {
            get => deviceApprovalDone;
            set => deviceApprovalDone = value;
        }

        internal static Task<bool> DeviceApprovalTask { get; set; }

        internal static bool TwoFactorDone
        {
            get => twoFactorDone;
            set => twoFactorDone = value;
        }

        internal static Task<bool> TwoFactorTask { get; set; }

        internal static KeeperDataKeyShareChannel ConvertDataKeyShareChannel(DataKeyShareChannel channel)
            => Enum.Parse<KeeperDataKeyShareChannel>(channel.ToString());

        internal static KeeperDeviceApprovalChannel ConvertDeviceApprovalChannel(DeviceApprovalChannel channel)
            => Enum.Parse<KeeperDeviceApprovalChannel>(channel.ToString());

        internal static TwoFactorDuration ConvertDuration(KeeperTwoFactorDuration duration)
            => Enum.Parse<TwoFactorDuration>(duration.ToString());

        internal static KeeperTwoFactorChannel ConvertTwoFactorChannel(TwoFactorChannel channel)
            => Enum.TryParse(channel.ToString(), out KeeperTwoFactorChannel result) ? result : KeeperTwoFactorChannel.Other;

        /// <summary>
        /// Signs in to the vault, showing <see cref="KeeperResolvingWindow"/> and the prompts the
        /// account asks for, and gives the vault and its records. Both are null when the user
        /// gives the sign-in up; a failed sign-in also tells the user why.
        /// </summary>
        internal static (VaultOnline, IKeeperRecord[]) GetAccounts(KeeperLoginType loginType, string username, string password, bool useAlternatePassword, Connection connection)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var window = new KeeperResolvingWindow(loginType, ProtectionName, EncryptionKey, username, password, useAlternatePassword, connection);
                try
                {
                    if ((ResponseType)window.Run() == ResponseType.Ok && window.Vault != null)
                    {
                        return (window.Vault, GetRecords(window.Vault));
                    }

                    var error = window.Exception is AggregateException aggregate ? aggregate.GetBaseException() : window.Exception;
                    if (error != null && !(error is OperationCanceledException))
                    {
                        UIService.ShowErrorMessage(error.Message);
                    }

                    return ((VaultOnline)null, (IKeeperRecord[])null);
                }
                finally
                {
                    window.Destroy();
                }
            });
        }

        /// <summary>
        /// Signs in (with the single sign-on of the domain given as user name for
        /// <see cref="KeeperLoginType.Sso"/>) and reads the vault. Once the sign-in has ended, every
        /// step counts as done, so no prompt stays waiting for it.
        /// </summary>
        internal static async Task<VaultOnline> LoadVaultData(Auth auth, KeeperLoginType loginType, string username, string password)
        {
            try
            {
                if (loginType == KeeperLoginType.Sso)
                {
                    await auth.LoginSso(username);
                }
                else
                {
                    await auth.Login(username, string.IsNullOrEmpty(password) ? new string[0] : new[] { password });
                }

                var vault = new VaultOnline(auth);
                await vault.SyncDown();
                return vault;
            }
            finally
            {
                DeviceApprovalDone = true;
                TwoFactorDone = true;
                DataKeyReceived = true;
            }
        }

        private static IKeeperRecord[] GetRecords(VaultOnline vault)
        {
            var records = new List<IKeeperRecord>();
            records.AddRange(vault.PasswordRecords.Select(record => new KeeperPasswordRecord(record) { Folder = vault.GetRecordFolder(record.Uid) }));
            records.AddRange(vault.TypedRecords.Select(record => new KeeperLoginRecord(record) { Folder = vault.GetRecordFolder(record.Uid) }));
            return records.OrderBy(record => record.Title, StringComparer.CurrentCultureIgnoreCase).ToArray();
        }
    }
}
