using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The session tool type (macros, scripts and tools), whose kinds are the session tool
    /// descriptors. A tool runs a command rather than opening a host: its host is its command
    /// line.
    /// </summary>
    public class MacroScriptToolConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public MacroScriptToolConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_SessionTool, ConnectionType.SessionTool, SvgNames.PowerShell)
        {
            this.SupportExternal = false;
            this.SupportCredentials = false;
        }

        public override string GetHost(Connection connection) => connection.CommandLine;

        public override void SetHost(Connection connection, string host) => connection.CommandLine = host;
    }
}
