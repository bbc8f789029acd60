namespace Daldevel.RemoteDesktopManager.Managers
{
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Properties;

    internal static partial class ActionManager
    {
        /// <summary>
        /// Sets, changes or (left empty) removes the master key of the local data source.
        /// </summary>
        internal static void ChangeMasterKey()
        {
            if (!(ConnectionManager.DataSource is SQLiteConnectionDataSource dataSource))
            {
                return;
            }

            var masterKey = UIService.ShowTextFieldDialog(UIResources.lblChangeMasterKey, string.Empty, UIResources.lblNewPassword);
            if (masterKey == null)
            {
                return;
            }

            if (!SQLiteConnectionDataSource.ValidatePassword(masterKey))
            {
                UIManager.ShowErrorMessage(string.Format(MsgResources.ThePasswordContainsAnInvalidCharacter, SQLiteConnectionDataSource.ForbiddenCharacters));
                return;
            }

            dataSource.ChangeMasterKey(masterKey);
        }
    }
}
