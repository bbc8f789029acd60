namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Whether a check-out asks for a comment: as the root says, never, optionally or always.
    /// </summary>
    public enum CheckOutCommentMode
    {
        Default,
        Disable,
        Optional,
        Required,
    }
}
