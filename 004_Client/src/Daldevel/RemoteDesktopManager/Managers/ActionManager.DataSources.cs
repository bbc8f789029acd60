namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Gtk;

    /// <summary>
    /// The commands of the data sources: adding and editing them, and their master key.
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
        }

        /// <summary>
        /// Edits the data source (the current one by default) in the data source editor and saves
        /// the sensitive options. The current data source is opened again with its new settings.
        /// </summary>
        internal static void EditDataSource(BaseConnectionDataSource dataSource = null)
        {
            dataSource ??= ConnectionManager.DataSource;
            if (dataSource == null || !UIService.ShowDataSourceEditor(dataSource))
            {
                return;
            }

            if (!OptionManager.OptionSensitive.UpdateDataSource(dataSource))
            {
                OptionManager.OptionSensitive.AddDataSource(dataSource);
            }

            OptionManager.SaveOptionsSensitive();
            if (dataSource == ConnectionManager.DataSource)
            {
                DataSourceService.Open(dataSource);
                UIManager.FrmMain?.RefreshView(false);
            }
        }
    }
}
