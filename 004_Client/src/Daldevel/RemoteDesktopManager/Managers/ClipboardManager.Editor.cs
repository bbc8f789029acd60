namespace Daldevel.RemoteDesktopManager.Managers
{
    using System.Linq;

    internal static partial class ClipboardManager
    {
        /// <summary>
        /// The text is a list of roles and users as a permission editor copies it: names joined
        /// with ",", none of them blank.
        /// </summary>
        internal static bool IsContentUserRole(string text)
            => !string.IsNullOrWhiteSpace(text) && text.IndexOfAny(new[] { '\r', '\n' }) < 0 && text.Split(',').All(role => !string.IsNullOrWhiteSpace(role));
    }
}
