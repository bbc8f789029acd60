namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The answer to a system message: whether the user asked not to see it again.
    /// </summary>
    public class SystemMessageResult
    {
        public bool DontShowMessageAgain { get; set; }
    }
}
