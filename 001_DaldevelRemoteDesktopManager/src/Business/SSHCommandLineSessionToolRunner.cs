/*
 * Runs a session tool's command line on the session's host through the ssh client. It reads the
 * host, user name and port from the session, builds the argument list one item at a time, and
 * returns the started process wrapped in a ToolExecuteResult.
 */
using System.Diagnostics;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Runs the tool's command line on the session's host through the ssh client, signed in as
    /// the session's user.
    /// </summary>
    public class SSHCommandLineSessionToolRunner : BaseSessionToolRunner
    {
        public override ToolExecuteResult Execute(Connection sessionToolConnection, Connection session)
        {
            // With no session or a blank command nothing starts, and null is returned.
            if (session == null || string.IsNullOrWhiteSpace(sessionToolConnection.CommandLine))
            {
                return null;
            }

            var host = ConnectionTypeService.GetHost(session);
            var userName = ConnectionTypeService.GetHostUserName(session, true);
            // The port comes from the session type's descriptor when one is found, else from the
            // session's HostPort.
            var port = ConnectionTypeService.Find(session)?.GetHostPort(session) ?? session.HostPort;

            var startInfo = new ProcessStartInfo("ssh") { UseShellExecute = false };
            // With a port of zero or less, -p is left off and ssh picks its own port.
            if (port > 0)
            {
                startInfo.ArgumentList.Add("-p");
                startInfo.ArgumentList.Add(port.ToString());
            }

            // User admin on host srv gives admin@srv; with no user name the bare host is passed.
            startInfo.ArgumentList.Add(string.IsNullOrEmpty(userName) ? host : userName + "@" + host);
            // Variables are expanded first, and the whole command goes to ssh as one argument.
            startInfo.ArgumentList.Add(VariableManager.ExpandVariables(sessionToolConnection.CommandLine));
            return new ToolExecuteResult(Process.Start(startInfo));
        }
    }
}
