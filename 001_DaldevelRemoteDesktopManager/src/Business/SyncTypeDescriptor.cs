namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A type of synchronizer entry, which fills a folder from an outside source.
    /// </summary>
    public abstract class SyncTypeDescriptor : BaseConnectionTypeDescriptor
    {
        protected SyncTypeDescriptor(string name, object syncType, string svgName)
            : base(name, syncType, null, null, svgName)
        {
        }
    }
}
