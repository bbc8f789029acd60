namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.Linq;
    using global::Client.Windows;
    using global::Client.Windows.Management;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Business.Entities;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Properties;
    using Daldevel.Utils;
    using Gtk;

    /// <summary>
    /// The commands of the data sources: adding and editing them, their settings, master key and
    /// security groups, and the password of their user.
    /// </summary>
    static partial class ActionManager
    {
        /// <summary>
        /// Sets, changes or removes the master key of the current data source with the password
        /// given in <see cref="ManagePasswordWindow"/>; cancelling changes nothing.
        /// </summary>
        internal static void ChangeMasterKey()
        {
            if (ConnectionManager.DataSource is SQLiteConnectionDataSource dataSource)
            {
                ChangeMasterKey(dataSource);
            }
        }

        /// <summary>
        /// Changes the master key of the SQLite data source, opening it first (with its current
        /// key) when it is not open; nothing changes when it cannot be opened.
        /// </summary>
        internal static void ChangeMasterKey(SQLiteConnectionDataSource dataSource)
        {
            ThreadManager.Invoke(() =>
            {
                if (!dataSource.IsLogged)
                {
                    dataSource.Login();
                    if (!dataSource.IsLogged)
                    {
                        return;
                    }
                }

                var window = new ManagePasswordWindow();
                try
                {
                    if (window.Run() == (int)ResponseType.Ok)
                    {
                        dataSource.ChangeMasterKey(window.Password);
                        UIManager.FrmMain?.RefreshDashboard();
                    }
                }
                catch (Exception exception)
                {
                    UIManager.ShowErrorMessage(exception.Message);
                }
                finally
                {
                    window.Destroy();
                }
            });
        }

        /// <summary>
        /// Makes the data source the current one, as at start: signed in, its tree and its root
        /// dashboard shown.
        /// </summary>
        internal static void OpenDataSource(BaseConnectionDataSource dataSource)
        {
            DataSourceService.Open(dataSource);
            UIManager.FrmMain.RefreshView(false);
            UIManager.FrmMain.SetControlState();
            UIManager.FrmMain.RefreshDashboard();
        }

        /// <summary>
        /// Adds a data source of the kind the user picks, edited in the data source editor, to
        /// the sensitive options, and saves them.
        /// </summary>
        internal static void AddDataSource()
        {
            var dataSource = UIService.SelectNewDataSource();
            if (dataSource == null || !UIService.ShowDataSourceEditor(dataSource))
            {
                return;
            }

            OptionManager.OptionSensitive.AddDataSource(dataSource);
            OptionManager.SaveOptionsSensitive();
            UIManager.FrmMain?.RefreshView(false);
        }

        /// <summary>
        /// Edits the data source (the current one by default) in the data source editor and saves
        /// the sensitive options. The current data source is signed out first, its kept sign-in
        /// dropped before the options are saved, and opened again with its new settings.
        /// </summary>
        internal static void EditDataSource(BaseConnectionDataSource dataSource = null)
        {
            dataSource ??= ConnectionManager.DataSource;
            if (dataSource == null || !UIService.ShowDataSourceEditor(dataSource))
            {
                return;
            }

            var current = dataSource == ConnectionManager.DataSource;
            if (current)
            {
                dataSource.Logoff();
            }

            if (!OptionManager.OptionSensitive.UpdateDataSource(dataSource))
            {
                OptionManager.OptionSensitive.AddDataSource(dataSource);
            }

            OptionManager.SaveOptionsSensitive();
            if (current)
            {
                OpenDataSource(dataSource);
            }
        }

        /// <summary>
        /// Opens the settings of the current data source (at the section given), and reads them
        /// again once saved.
        /// </summary>
        internal static void ShowDataSourceSettings(DataSourceSettingsSections? section = null)
        {
            var dataSource = ConnectionManager.DataSource;
            if (dataSource == null)
            {
                return;
            }

            ThreadManager.Invoke(() =>
            {
                var window = new DataSourceSettingsWindow(dataSource);
                if (section != null)
                {
                    window.OpenedSection = section.Value;
                }

                if (window.Run() == (int)ResponseType.Ok)
                {
                    ConnectionManager.RefreshDataSourceSettings();
                    UIManager.FrmMain.RefreshDashboard();
                }

                window.Destroy();
            });
        }

        /// <summary>
        /// Opens the security groups of the current data source.
        /// </summary>
        internal static void ShowSecurityGroups()
        {
            var manager = SecurityManager.DefaultManager;
            if (manager == null)
            {
                return;
            }

            ThreadManager.Invoke(() =>
            {
                var window = new SecurityGroupsWindow(manager);
                window.Run();
                window.Destroy();
            });
        }

        /// <summary>
        /// Opens the vault the user picks among the shared vaults of the current data source (or
        /// of the one whose private vault is open) and the user's private vault, which then
        /// becomes the current data source; the main window shows its entries.
        /// </summary>
        internal static void ChangeRepository()
        {
            var shared = ConnectionManager.DataSource.PrivateVaultParentDataSource ?? ConnectionManager.DataSource;
            var privateVault = shared.PrivateVaultDataSource;
            var repositories = shared.Security.GetRepositories().ToList();
            if (privateVault != null)
            {
                repositories.Add(new RepositoryEntity { ID = privateVault.RepositoryID.ToGuid(), Name = UIResources.gbPrivateVault });
            }

            var result = UIService.ShowSelectRepository(repositories);
            if (result.Canceled)
            {
                return;
            }

            DataSourceService.DataSource = result.Repository.ID.ToString() == privateVault?.RepositoryID ? privateVault : shared;
            RepositoryManager.ChangeRepository(result.Repository.ID);
            UIManager.FrmMain.RefreshView(true);
            UIManager.FrmMain.RefreshDashboard();
        }

        /// <summary>
        /// Changes the signed-in user's password on the current data source to the one the user
        /// gives twice. The password the data source keeps to sign in with follows.
        /// </summary>
        internal static void ChangePassword()
        {
            var dataSource = ConnectionManager.DataSource;
            if (dataSource?.Security.IsChangePasswordAllowed != true)
            {
                return;
            }

            var password = UIService.ShowChangePassword();
            if (password == null)
            {
                return;
            }

            bool changed;
            try
            {
                changed = dataSource.Security.ChangePassword(password);
            }
            catch (Exception exception)
            {
                LogManager.LogError(exception);
                changed = false;
            }

            if (!changed)
            {
                UIManager.ShowErrorMessage(MsgResources.UnableToChangePassword);
                return;
            }

            if (dataSource is RDMSConnectionDataSource serverDataSource && !string.IsNullOrEmpty(serverDataSource.Password))
            {
                serverDataSource.Password = password;
                OptionManager.SaveOptionsSensitive();
            }

            UIManager.ShowMessage(MsgResources.YourPasswordHasBeenChanged);
        }
    }
}
