namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// What the Duo prompt answered.
    /// </summary>
    public class DuoAuthenticationResult
    {
        public bool IsAllowed { get; set; }
    }
}
