/*
 * Runs a command-line session tool by passing the tool connection unchanged to the command-line
 * connector and wrapping the started process in a ToolExecuteResult.
 */
using Daldevel.RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class CommandLineSessionToolRunner : BaseSessionToolRunner
    {
        public override ToolExecuteResult Execute(Connection sessionToolConnection, Connection session)
        {
            var connectionResult = ConnectorFactory.ConnectorForConnectionTypeDescriptor(new RemoteDesktopManager.Business.CommandLineConnectionTypeDescriptor()).Connect(sessionToolConnection);

            // A null connector result is passed on as a null tool result instead of a result with
            // no process.
            if (connectionResult == null)
            {
                return null;
            }

            return new ToolExecuteResult(connectionResult.Process);
        }
    }
}
