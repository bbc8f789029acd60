/*
 * Builds the quick-script message for the remote PowerShell tool, which shows by default on the
 * session host. A command holding a .ps1 path is split into path and arguments, and the variables
 * in the path are expanded. When the file exists, its text replaces the command, and the arguments
 * are kept separately. Without a .ps1 path, an embedded script is used if flagged, and otherwise
 * the raw command. The keep-open flag follows NoExit.
 */
using System;
using System.IO;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class PowerShellSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public const string APPLICATION_NAME = "PowerShell";
        public const string APPLICATION_FILE_NAME = "powershell.exe";

        public PowerShellSessionToolConnectionTypeDescriptor() : base(BusinessResources.SessionToolConnectionType_PowerShell, SessionToolConnectionType.PowerShell, SvgNames.PowerShellRemote)
        {
            DefaultVisibility = MacroScriptToolVisibility.SessionHost;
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
            // ParseCommandLine changes commandLine and args only when it returns true. When it
            // returns false, both keep their earlier values, and args stays empty.
            if (ParseCommandLine(".ps1", ref commandLine, ref args))
            {
                var fileName = VariableManager.ExpandVariables(commandLine);
                if (File.Exists(fileName))
                {
                    // Only an existing file replaces the command; a missing one leaves the raw
                    // command text in CommandLine.
                    msg.CommandLine = File.ReadAllText(fileName);
                }
            }
            else if (connection.PowerShell.IsEmbeddedScript)
            {
                msg.CommandLine = connection.PowerShell.EmbeddedScript;
            }
            msg.Arguments = args;
            msg.RunAsAdministrator = connection.PowerShell.RunAsAdministrator;
            // UseDefaultWorkingDirectory is true exactly when no working directory is set.
            msg.UseDefaultWorkingDirectory = string.IsNullOrEmpty(connection.CommandLineWorkingDirectory);
            msg.WorkingDirectory = connection.CommandLineWorkingDirectory;
            msg.KeepOpen = connection.PowerShell.NoExit;

            return msg;
        }
    }
}
