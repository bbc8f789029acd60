/*
 * Declares the SSH command-line session tool, whose runner is a new
 * SSHCommandLineSessionToolRunner and which falls in the Tools category.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

using BusinessResources = Daldevel.RemoteDesktopManager.Properties.BusinessResources;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SSHCommandLineSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public SSHCommandLineSessionToolConnectionTypeDescriptor() : base(BusinessResources.SessionToolConnectionType_SSHCommandLine, SessionToolConnectionType.SSHCommandLine, SvgNames.SSHCommandLine) { }

        public override BaseSessionToolRunner CreateRunner()
        {
            // A new runner is created on every call.
            return new SSHCommandLineSessionToolRunner();
        }
    }
}
