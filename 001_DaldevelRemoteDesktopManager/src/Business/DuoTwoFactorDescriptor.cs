/*
 * Drives Duo two-factor setup and verification in server, data-source and application modes. The
 * Initialize and Validate methods record the mode and data source on the instance, and Configure
 * passes that state to the UI, so one of them must run first for Configure to use the right mode.
 * Validation gets the user's Duo devices in one of two ways. In server mode it asks the server
 * client, and otherwise it sends a preauthentication request straight to Duo using the data
 * source's keys. It then picks a device, with no UI when only one exists, and returns IsAllowed
 * from the login prompt. Each failure is logged and returns false.
 */
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class DuoTwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        public DuoTwoFactorDescriptor()
        {
            Name = BusinessResources.TwoFactorAuthenticationType_Duo;
            AuthenticationType = TwoFactorAuthenticationType.Duo;
        }

        /// <summary>
        /// The override option wins when it is not empty; otherwise the application name is used
        /// with its spaces removed, so "My App" becomes "MyApp".
        /// </summary>
        public static string AccountName => !string.IsNullOrEmpty(OptionService.GoogleAuthenticatorAccountNameOverride) ? OptionService.GoogleAuthenticatorAccountNameOverride : ApplicationService.ApplicationName.Replace(" ", string.Empty);

        /// <summary>
        /// Set in data-source mode, cleared by InitializeServerMode, and handed to the UI by
        /// Configure.
        /// </summary>
        public BaseConnectionDataSource DataSource { get; set; }

        public override bool SupportDataSourceMode => true;

        private ISecurityManager Manager { get; set; }

        /// <summary>
        /// Decides in Validate whether devices come from the server client or from a direct Duo
        /// preauthentication.
        /// </summary>
        private TwoFactorUsageMode TwoFactorUsageMode { get; set; }

        private string UserName { get; set; }

        public override bool Configure(TwoFactorInfo info, ISecurityManager manager, Guid userID)
        {
            if (info == null)
            {
                return false;
            }

            Manager = manager;

            return UIService.ConfigureDuo(info, CanConfigureLater, DataSource, TwoFactorUsageMode, userID, UserName);
        }

        public void Initialize(string userName)
        {
            UserName = userName;
        }

        /// <summary>
        /// The mode and DataSource are recorded even when dataSource is null, so a later Configure
        /// still runs in data-source mode. The account name is the uppercase string form of the
        /// data source ID.
        /// </summary>
        public override void InitializeDataSourceMode(BaseConnectionDataSource dataSource, TwoFactorInfo info)
        {
            DataSource = dataSource;
            TwoFactorUsageMode = TwoFactorUsageMode.ConnectionDataSource;
            if (dataSource == null)
            {
                return;
            }

            info.AuthenticationType = TwoFactorAuthenticationType.Duo;
            info.AccountName = dataSource.ID.ToString().ToUpperInvariant();
        }

        public override void InitializeServerMode(string username, TwoFactorInfo info, ISecurityManager manager)
        {
            // DataSource is cleared so that a later Configure does not reuse data-source settings.
            // When the user name is empty, the mode is still set but the info is left unchanged.
            DataSource = null;
            Manager = manager;
            TwoFactorUsageMode = TwoFactorUsageMode.Server;
            if (string.IsNullOrEmpty(username))
            {
                return;
            }

            CanConfigureLater = true;
            info.AuthenticationType = TwoFactorAuthenticationType.Duo;
            info.AccountName = username;
        }

        /// <summary>
        /// When no lock account name is set, validation passes without a prompt. Otherwise the
        /// check uses whatever TwoFactorUsageMode the last Initialize or Validate call left.
        /// </summary>
        public override bool ValidateApplicationMode()
        {
            if (string.IsNullOrWhiteSpace(LockService.DuoAuthenticationAccountName))
            {
                return true;
            }

            return Validate(new DuoData(LockService.DuoAuthenticationAccountName), TwoFactorUsageMode);
        }

        public override bool ValidateDataSourceMode(TwoFactorInfo info, BaseConnectionDataSource dataSource)
        {
            DataSource = dataSource;
            // The mode is recorded before the null check, so it stays ConnectionDataSource even
            // when validation fails.
            TwoFactorUsageMode = TwoFactorUsageMode.ConnectionDataSource;

            if (DataSource == null)
            {
                LogManager.LogError("Duo: dataSource is null");
                return false;
            }

            // The configured Duo user name may hold variables. They are replaced first, and the
            // result then goes through ExpandEnvironmentVariables.
            var username = VariableManager.ReplaceVariables(DataSource.DuoUsername, false, true, new Connection(), 0, true, false);
            username = VariableManager.ExpandEnvironmentVariables(username);

            return Validate(new DuoData(DataSource.DuoIntegrationKey, DataSource.DuoSecretKey, DataSource.DuoApiHostname, username), TwoFactorUsageMode);
        }

        private static bool Validate(DuoData duoData, TwoFactorUsageMode twoFactorUsageMode)
        {
            if (string.IsNullOrEmpty(duoData.Username))
            {
                LogManager.LogError("Duo: accountName is empty");
                return false;
            }

            DuoDevice[] devices;
            // Server mode requires the current data source to be an RDMSConnectionDataSource that
            // has a client.
            if (twoFactorUsageMode == TwoFactorUsageMode.Server)
            {
                //We are in server mode use Web Gateway
                var rdmsDataSource = (RDMSConnectionDataSource)ConnectionManager.DataSource;
                if (rdmsDataSource == null)
                {
                    LogManager.LogError("Duo: rdmsDataSource is null");
                    return false;
                }

                var client = rdmsDataSource.Client;
                if (client == null)
                {
                    LogManager.LogError("Duo: client is null");
                    return false;
                }

                devices = client.GetDuoDevices(duoData.Username);
            }
            else
            {
                // All three of the integration key, secret key and API hostname must be present;
                // any empty one fails before Duo is contacted.
                if (string.IsNullOrEmpty(duoData.IntegrationKey) ||
                    string.IsNullOrEmpty(duoData.SecretKey) ||
                    string.IsNullOrEmpty(duoData.ApiHostname))
                {
                    LogManager.LogError("Duo: configuration keys are empty");
                    return false;
                }

                //Call Duo api directly
                DuoManager.SetSettings(duoData.IntegrationKey, duoData.SecretKey, duoData.ApiHostname);

                // The settings above must be in place before this call. The request sends the user
                // name and the machine's public IP address.
                var response = DuoManager.Preauthentication(duoData.Username, NetworkUtils.GetPublicIPAddress(), string.Empty);
                if (response == null)
                {
                    LogManager.LogError("Duo: PreAuthResponse is null");
                    return false;
                }

                if (response.Status == DuoStatus.Error)
                {
                    LogManager.LogError("Duo: Invalid or Missing Parameters");
                    return false;
                }

                // Allow returns true at once with no device prompt, and Deny returns false. Any
                // other result goes on to use the device list.
                if (response.DuoPreAuthResult == DuoPreAuthResult.Allow)
                {
                    return true;
                }

                if (response.DuoPreAuthResult == DuoPreAuthResult.Deny)
                {
                    LogManager.LogError("Duo: Preauthentication is denied");
                    return false;
                }

                if (response.Devices == null)
                {
                    LogManager.LogError("Duo: Devices are null");
                    return false;
                }

                devices = response.Devices.ToArray();
            }

            // Both branches reach this point with a device array, and an empty one fails.
            if (devices.Length == 0)
            {
                LogManager.LogError("Duo: devices is empty");
                return false;
            }

            DuoDevice device;
            // With exactly one device, that device is used with no selection dialog; with several,
            // the user picks one.
            if (devices.Length == 1)
            {
                device = devices[0];
            }
            else
            {
                device = UIService.SelectDuoDevice(devices);
            }

            // The overall result is the IsAllowed flag from the Duo login dialog for the chosen
            // device.
            return UIService.ShowDuoAuthenticationLogin(device, twoFactorUsageMode, duoData.Username).IsAllowed;
        }
    }
}
