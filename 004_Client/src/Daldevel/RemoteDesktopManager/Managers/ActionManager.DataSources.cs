namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Gtk;

    /// <summary>
    /// The commands of the data sources: their master key.
    /// </summary>
    static partial class ActionManager
    {
        /// <summary>
        /// Sets, changes or removes the master key of the current data source with the password
        /// given in <see cref="ManagePasswordWindow"/>; cancelling changes nothing.
        /// </summary>
        internal static void ChangeMasterKey()
        {
            if (!(ConnectionManager.DataSource is SQLiteConnectionDataSource dataSource))
            {
                return;
            }

            ThreadManager.Invoke(() =>
            {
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
    }
}
