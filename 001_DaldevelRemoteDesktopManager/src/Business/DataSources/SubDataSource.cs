namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A part of a data source that serves one kind of data beside the entries: attachments,
    /// security, logs... Each data source makes its own, and <see cref="Parent"/> is set to it.
    /// </summary>
    public abstract class SubDataSource
    {
        public BaseConnectionDataSource Parent { get; set; }
    }
}
