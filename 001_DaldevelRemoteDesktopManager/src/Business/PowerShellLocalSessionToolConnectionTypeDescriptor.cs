/*
 * Builds the PowerShell quick-script message for the local PowerShell tool. When the command names
 * a .ps1 file, the path is split from its arguments and its variables are expanded. If that file
 * exists, its contents are sent as the script along with the parsed arguments. Otherwise the
 * embedded script is used when the connection is flagged that way, and failing that the raw
 * command. The administrator, working directory and keep-open settings come from the connection.
 */
using System;
using System.IO;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class PowerShellLocalSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public const string APPLICATION_NAME = "PowerShell";
        public const string APPLICATION_FILE_NAME = "powershell.exe";

        public PowerShellLocalSessionToolConnectionTypeDescriptor() : base(BusinessResources.SessionToolConnectionType_PowerShellLocal, SessionToolConnectionType.PowerShellLocal, SvgNames.PowerShell)
        {
        }

        public override bool IsQuickScriptSupported => true;

        public override BaseSessionToolRunner CreateRunner()
        {
            return null;
        }

        public override QuickScriptMessage GetQuickScriptMessage(Connection connection)
        {
            var msg = new QuickScriptMessage();
            msg.Type = QuickScriptMessage.QuickScriptMessageType.PowerShell;

            string commandLine = connection.PowerShell.Command;
            msg.CommandLine = commandLine;

            var args = string.Empty;
            // The command "\"C:\\s\\a.ps1\" -x 1" splits into the path C:\\s\\a.ps1 and the
            // arguments -x 1, as traced in ParseCommandLine.
            if (ParseCommandLine(".ps1", ref commandLine, ref args))
            {
                var fileName = VariableManager.ExpandVariables(commandLine);
                // If the file is missing, CommandLine stays the raw command while Arguments still
                // receives the parsed arguments.
                if (File.Exists(fileName))
                {
                    msg.CommandLine = File.ReadAllText(fileName);
                }
            }
            else if (connection.PowerShell.IsEmbeddedScript)
            {
                msg.CommandLine = connection.PowerShell.EmbeddedScript;
            }
            // Stays empty when no .ps1 was found.
            msg.Arguments = args;
            msg.RunAsAdministrator = connection.PowerShell.RunAsAdministrator;
            msg.UseDefaultWorkingDirectory = string.IsNullOrEmpty(connection.CommandLineWorkingDirectory);
            msg.WorkingDirectory = connection.CommandLineWorkingDirectory;
            // The window stays open only when the connection's NoExit is set.
            msg.KeepOpen = connection.PowerShell.NoExit;

            return msg;
        }
    }
}
