namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The attachment part of a server data source.
    /// </summary>
    public class RDMSAttachmentSubDataSource : AttachmentSubDataSource
    {
    }
}
