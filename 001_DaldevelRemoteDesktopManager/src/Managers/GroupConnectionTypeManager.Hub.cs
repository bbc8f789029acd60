namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class GroupConnectionTypeManager
    {
        /// <summary>
        /// The folder path above <paramref name="group"/>: "A" for "A\B", empty at the top.
        /// </summary>
        internal static string GetParentGroup(string group)
        {
            var index = (group ?? string.Empty).LastIndexOf('\\');
            return index < 0 ? string.Empty : group.Substring(0, index);
        }
    }
}
