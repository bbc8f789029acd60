namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The group a document type is listed under.
    /// </summary>
    public enum DocumentTypeCategory
    {
        Other,
        Office,
    }
}
