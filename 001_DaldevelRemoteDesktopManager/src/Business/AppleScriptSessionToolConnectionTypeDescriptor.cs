using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A tool that runs an AppleScript (the file in its command line, or the script kept in the
    /// entry) through osascript, which only macOS has.
    /// </summary>
    public class AppleScriptSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public AppleScriptSessionToolConnectionTypeDescriptor() : base(BusinessResources.SessionToolConnectionType_AppleScript, SessionToolConnectionType.AppleScript, SvgNames.VBScript) { }

        public override BaseSessionToolRunner CreateRunner() => new AppleScriptSessionToolRunner();
    }
}
