using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The outcome of running a tool: the process it started, if any.
    /// </summary>
    public class ToolExecuteResult
    {
        public ToolExecuteResult(Process process)
        {
            this.Process = process;
        }

        public Process Process { get; }
    }
}
