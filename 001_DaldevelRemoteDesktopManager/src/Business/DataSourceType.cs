namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The kind of a data source. The names of the server kind share one value.
    /// </summary>
    public enum DataSourceType
    {
        SQLite,
        XML,
        SQLServer,
        MySQL,
        MariaDB,
        Daldevel,
        RDM_Server = Daldevel,
        RDMSSecurityServer = Daldevel,
        RemoteDesktopManager = Daldevel,
        RemoteDesktopManagerServer = Daldevel,
        RDMO,
        DaldevelOnlineDrive,
        DropBox,
        Ftp,
        GoogleDrive,
        S3,
        SFTP,
        Web,
        WebDav,
        Hub,
        HubPersonal,
        WaykBusinessOnlineVault,
    }
}
