namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Runs a macro, script or tool entry, for a session entry when it is run from one.
    /// </summary>
    public abstract class BaseSessionToolRunner
    {
        public abstract ToolExecuteResult Execute(Connection sessionToolConnection, Connection session);
    }
}
