/*
 * Handles the second-factor steps: setting up Duo, checking an e-mailed code, logging in with a
 * Duo passcode and choosing a Duo device. Each dialog is built and run on the GTK thread through
 * ThreadManager.InvokeAndReturn, so the caller waits for the answer. Duo setup hands the typed
 * keys to DuoManager and runs a preauthentication before anything is written to the data source.
 * Where the user cancels a setup prompt, canConfigureLater becomes the result.
 */
namespace Daldevel.RemoteDesktopManager.Kernel
{
    using System;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The prompts of the second factors: Duo and e-mail codes.
    /// </summary>
    public static partial class UIService
    {
        /// <summary>
        /// Sets up Duo. For a data source, asks its Duo application and user and keeps them when
        /// Duo accepts the keys; for a server, Duo is set up on the server and the user needs a
        /// device there.
        /// </summary>
        public static bool ConfigureDuo(TwoFactorInfo info, bool canConfigureLater, BaseConnectionDataSource dataSource, TwoFactorUsageMode twoFactorUsageMode, Guid userID, string userName)
        {
            if (twoFactorUsageMode == TwoFactorUsageMode.Server)
            {
                // No dialog is shown in server mode; the answer is whether the server lists at
                // least one Duo device for the account. When the current data source is not an
                // RDMSConnectionDataSource, the null-conditional yields null, and null > 0 is
                // false.
                return (ConnectionManager.DataSource as RDMSConnectionDataSource)?.Client.GetDuoDevices(info.AccountName).Length > 0;
            }

            // With no data source to keep the keys in, setup fails even when canConfigureLater is
            // true.
            if (dataSource == null)
            {
                return false;
            }

            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new Dialog(info.AccountName, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                var grid = new Grid { RowSpacing = 6, ColumnSpacing = 12, BorderWidth = 12 };
                // The row order fixes the indices used below: 0 host, 1 integration key, 2 secret
                // key, 3 user name. The user name falls back from the stored one to userName, then
                // to empty.
                var fields = new[]
                {
                    (UIResources.lblDuoApiHostname, new Entry { Text = dataSource.DuoApiHostname ?? string.Empty }),
                    (UIResources.lblDuoIntegrationKey, new Entry { Text = dataSource.DuoIntegrationKey ?? string.Empty }),
                    (UIResources.lblDuoSecretKey, new Entry { Text = dataSource.DuoSecretKey ?? string.Empty, Visibility = false }),
                    (UIResources.lblUserName, new Entry { Text = dataSource.DuoUsername ?? userName ?? string.Empty }),
                };
                for (var row = 0; row < fields.Length; row++)
                {
                    grid.Attach(new Label(fields[row].Item1) { Xalign = 0 }, 0, row, 1, 1);
                    grid.Attach(fields[row].Item2, 1, row, 1, 1);
                }

                dialog.ContentArea.PackStart(grid, true, true, 0);
                dialog.ShowAll();
                // Each OK retries the check; after a failure the same dialog runs again with the
                // typed values intact, and only Cancel or closing leaves the loop.
                while ((ResponseType)dialog.Run() == ResponseType.Ok)
                {
                    // SetSettings takes integration key, secret key and host, an order that
                    // differs from the rows.
                    DuoManager.SetSettings(fields[1].Item2.Text, fields[2].Item2.Text, fields[0].Item2.Text);
                    if (DuoManager.Preauthentication(fields[3].Item2.Text, string.Empty, string.Empty).Status == DuoStatus.Ok)
                    {
                        // The data source changes only after Duo accepts the keys, so failed
                        // attempts leave it as it was.
                        dataSource.DuoApiHostname = fields[0].Item2.Text;
                        dataSource.DuoIntegrationKey = fields[1].Item2.Text;
                        dataSource.DuoSecretKey = fields[2].Item2.Text;
                        dataSource.DuoUsername = fields[3].Item2.Text;
                        dialog.Dispose();
                        return true;
                    }

                    ShowValidationMessage(MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials);
                }

                dialog.Dispose();
                // Reached only on Cancel or close: true lets the user finish setup later, false
                // refuses.
                return canConfigureLater;
            });
        }

        /// <summary>
        /// Sends the validation code by e-mail and asks for it: true when the code typed is the
        /// one sent.
        /// </summary>
        public static bool ConfigureEmailAuthenticator(TwoFactorInfo info, ISecurityManager manager, bool canConfigureLater)
        {
            // The code is sent before the prompt opens, so it can arrive while the prompt is
            // shown.
            EmailTwoFactorDescriptor.SendConfigurationTwoFactorEmail(info, Guid.Empty, manager);
            var code = ShowTextFieldDialog(info.AccountName, string.Empty, UIResources.lblCode);
            if (code == null)
            {
                return canConfigureLater;
            }

            // The typed code is trimmed, then compared exactly, case included: " 123456" matches
            // "123456". An empty or missing ValidationCode rejects every input.
            return !string.IsNullOrEmpty(info.ValidationCode) && code.Trim() == info.ValidationCode;
        }

        /// <summary>
        /// Asks for the passcode the device shows: allowed when Duo accepts it.
        /// </summary>
        public static DuoAuthenticationResult ShowDuoAuthenticationLogin(DuoDevice device, TwoFactorUsageMode twoFactorUsageMode, string userName)
        {
            if (device == null)
            {
                return new DuoAuthenticationResult();
            }

            var passcode = ShowTextFieldDialog(device.DisplayName, string.Empty, UIResources.lblPasscode);
            // Cancel gives a null passcode, so Authenticate is never called and the login is not
            // allowed.
            return new DuoAuthenticationResult { IsAllowed = passcode != null && DuoManager.Authenticate(userName, device.Device, passcode) };
        }

        /// <summary>
        /// Lets the user pick one of the devices; null when the user cancels.
        /// </summary>
        public static DuoDevice SelectDuoDevice(DuoDevice[] devices)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new Dialog(UIResources.lblDuoDevice, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                var combo = new ComboBoxText { BorderWidth = 12 };
                foreach (var device in devices)
                {
                    combo.AppendText(device.DisplayName);
                }

                combo.Active = 0;
                dialog.ContentArea.PackStart(combo, true, true, 0);
                dialog.ShowAll();
                // Devices were appended in array order, so the combo index is the array index; the
                // Active >= 0 check covers the case where nothing is selected.
                var selected = (ResponseType)dialog.Run() == ResponseType.Ok && combo.Active >= 0 ? devices[combo.Active] : null;
                dialog.Dispose();
                return selected;
            });
        }
    }
}
