namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The files attached to entries. Not supported unless a data source says so.
    /// </summary>
    public class AttachmentSubDataSource : SubDataSource
    {
        public virtual bool IsPrivateAttachmentSupported => false;

        public virtual bool IsSupported => false;
    }
}
