/*
 * Syntax highlighting colour of a terminal: Black is zero, the default, and White is one.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum TerminalSyntaxHighlightingColorValue
    {
        Black,
        White,
    }
}
