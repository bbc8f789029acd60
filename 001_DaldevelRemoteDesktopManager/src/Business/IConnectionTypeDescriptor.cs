namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A type of entry as the type pickers list it.
    /// </summary>
    public interface IConnectionTypeDescriptor : ITypeDescriptor
    {
        Daldevel.Drawing.Image DefaultSmallImage { get; }

        string[] Keywords { get; }

        string Name { get; }

        string SvgName { get; }
    }
}
