using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A tool that runs its command line on this computer.
    /// </summary>
    public class CommandLineSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public CommandLineSessionToolConnectionTypeDescriptor() : base(BusinessResources.SessionToolConnectionType_CommandLine, SessionToolConnectionType.CommandLine, SvgNames.PowerShell) { }

        public override BaseSessionToolRunner CreateRunner() => new CommandLineSessionToolRunner();
    }
}
