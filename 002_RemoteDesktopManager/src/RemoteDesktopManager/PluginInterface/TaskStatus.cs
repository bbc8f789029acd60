namespace RemoteDesktopManager.PluginInterface
{
    /// <summary>
    /// The state of a plugin task.
    /// </summary>
    public enum TaskStatus
    {
    }
}
