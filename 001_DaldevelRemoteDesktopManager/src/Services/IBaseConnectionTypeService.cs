namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// A registry of descriptors of one family, found by kind and sub-kind.
    /// </summary>
    public interface IBaseConnectionTypeService<TType, TDescriptor>
    {
        TDescriptor Find(TType connectionType, string connectionSubType);
    }
}
