using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Runs a tool made from a template: its command line, with $HOST$ standing for the host of
    /// the session it is run from.
    /// </summary>
    public class TemplateSessionToolRunner : BaseSessionToolRunner
    {
        public override ToolExecuteResult Execute(Connection sessionToolConnection, Connection session)
        {
            var tool = sessionToolConnection.Copy();
            if (session != null && tool.CommandLine != null)
            {
                tool.CommandLine = tool.CommandLine.Replace(VariableManager.HostVariable, ConnectionTypeService.GetHost(session));
            }

            return new CommandLineSessionToolRunner().Execute(tool, session);
        }
    }
}
