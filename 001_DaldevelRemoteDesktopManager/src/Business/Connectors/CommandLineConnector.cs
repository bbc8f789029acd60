/*
 * Runs an entry's command line as a /bin/sh -c process. Variables are expanded in both the command
 * and the working directory first. The started process comes back in a ConnectionResult, and a
 * blank command line gives null.
 */
using System.Diagnostics;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    /// <summary>
    /// Runs the command line of the entry through the shell, in its working directory.
    /// </summary>
    public class CommandLineConnector : BaseConnector
    {
        public CommandLineConnector(BaseConnectionTypeDescriptor descriptor, bool embedded, object parameter)
            : base(descriptor, embedded, parameter)
        {
        }

        public override ConnectionResult Connect(Connection connection)
        {
            // A command line of only whitespace counts as empty, so no process is started.
            if (string.IsNullOrWhiteSpace(connection.CommandLine))
            {
                return null;
            }

            var startInfo = new ProcessStartInfo("/bin/sh")
            {
                UseShellExecute = false,
                WorkingDirectory = string.IsNullOrEmpty(connection.CommandLineWorkingDirectory) ? string.Empty : VariableManager.ExpandVariables(connection.CommandLineWorkingDirectory),
            };
            // The whole command is one argument after -c, so the shell splits it into words and
            // handles its quoting.
            startInfo.ArgumentList.Add("-c");
            startInfo.ArgumentList.Add(VariableManager.ExpandVariables(connection.CommandLine));

            // The log shows the command as stored, before its variables are expanded.
            LogManager.LogDebug("Running: " + connection.CommandLine);
            return new ConnectionResult
            {
                Connection = connection,
                OriginalConnectionID = connection.ID.ToString(),
                Process = Process.Start(startInfo),
            };
        }
    }
}
