namespace Daldevel.RemoteDesktopManager.Managers
{
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// The commands of the session tools (macros, scripts and tools).
    /// </summary>
    static partial class ActionManager
    {
        /// <summary>
        /// Runs a session tool of the data source, picked by the user, on the entry.
        /// </summary>
        internal static void RunSessionTool(Connection session)
        {
            var tools = ConnectionManager.DataSource.Engine.Connections.Where(c => ConnectionDefinitionManager.IsSessionToolType(c, false)).ToArray();
            var tool = UIService.SelectSessionTool(tools);
            if (tool != null)
            {
                ExecuteSessionTool(tool, session);
            }
        }

        /// <summary>
        /// Runs the tool through the runner of its kind, for the session entry when one is given;
        /// the exit code of what it started is logged. A kind without a runner shows the quick
        /// script it gives instead.
        /// </summary>
        internal static void ExecuteSessionTool(Connection tool, Connection session)
        {
            var descriptor = SessionToolTypeManager.Descriptors.FirstOrDefault(d => d.IsOfType((SessionToolConnectionType)tool.SubMode, tool.ConnectionSubType));
            var runner = descriptor?.CreateRunner();
            if (runner == null)
            {
                var message = descriptor?.IsQuickScriptSupported == true ? descriptor.GetQuickScriptMessage(tool) : null;
                if (message == null)
                {
                    UIManager.ShowErrorMessage(string.Format(MsgResources.UnableToOpenX, tool.Name));
                    return;
                }

                UIManager.ShowMessage(string.Join("\n", typeof(QuickScriptMessage).GetProperties().Select(p => $"{p.Name}: {p.GetValue(message)}")));
                return;
            }

            var process = runner.Execute(tool.Copy(), session)?.Process;
            if (process == null)
            {
                UIManager.ShowErrorMessage(string.Format(MsgResources.UnableToOpenX, tool.Name));
                return;
            }

            LogManager.LogDebug($"Running {tool.Name} ({descriptor.Name}){(session == null ? string.Empty : " on " + session.Name)}");
            process.WaitForExitAsync().ContinueWith(_ =>
            {
                var text = $"{tool.Name} ended with exit code {process.ExitCode}";
                if (process.ExitCode == 0)
                {
                    LogManager.LogDebug(text);
                }
                else
                {
                    LogManager.LogError(text);
                }
            });
        }
    }
}
