/*
 * Runs an AppleScript session tool by turning the tool connection's command line into an osascript
 * call and passing that connection to the command-line connector. An embedded script is first
 * written to a temp file with a new GUID as its name, and that file's path becomes the command
 * line. The result wraps the started process, or is null when the connector returns null.
 */
using System;
using Daldevel.RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;
using RemoteDesktopManager.AddOn;
using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AppleScriptSessionToolRunner : BaseSessionToolRunner
    {
        public override ToolExecuteResult Execute(Connection sessionToolConnection, Connection session)
        {
            if (sessionToolConnection.Script.IsEmbeddedScript)
            {
                var fileName = Guid.NewGuid().ToString();
                fileName = FileUtils.Combine(FileService.TempDirectory, fileName);
                File.WriteAllText(FileService.GetFullPath(fileName), sessionToolConnection.Script.EmbeddedScript);
                // This must happen before the rewrite below, because that rewrite wraps whatever
                // CommandLine holds at that point.
                sessionToolConnection.CommandLine = fileName;
            }

            // This overwrites CommandLine on the caller's connection object. The script path goes
            // through StringUtils.EnsureQuote and the script's Arguments follow unchanged, so a
            // path /tmp/x with arguments "a b" builds osascript, then the processed path, then a
            // b.
            sessionToolConnection.CommandLine = $"{@"osascript"} {StringUtils.EnsureQuote(sessionToolConnection.CommandLine)} {sessionToolConnection.Script.Arguments}";
            ConnectionResult connectionResult = ConnectorFactory.ConnectorForConnectionTypeDescriptor(new RemoteDesktopManager.Business.CommandLineConnectionTypeDescriptor()).Connect(sessionToolConnection);

            if (connectionResult == null)
            {
                return null;
            }

            return new ToolExecuteResult(connectionResult.Process);
        }
    }
}
