namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A type of entry, of any family.
    /// </summary>
    public interface ITypeDescriptor
    {
    }
}
