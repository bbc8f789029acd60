using System;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class PSExecSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        /// <summary>
        /// Defines PSExec as a session tool. It registers one installation-path entry for
        /// psexec.exe, shows by default on the session host, supports quick scripts, and returns no
        /// runner. Its quick-script message is a Run command built from the connection's command
        /// line, administrator flag and working directory, with the window always kept open.
        /// </summary>
        public const string APPLICATION_NAME = "PSExec";
        public const string APPLICATION_FILE_NAME = "psexec.exe";

        public PSExecSessionToolConnectionTypeDescriptor() : base(BusinessResources.SessionToolConnectionType_PSExec, SessionToolConnectionType.PSExec, SvgNames.PSExec)
        {
            // The connection type passed here is CredentialConnexion, and the settings key
            // "PSExecInstallationPath" names where the installation path is stored.
            InstallationPathInfoList.Add(new InstallationPathInfo(string.Empty, APPLICATION_NAME
                , Business.ConnectionType.CredentialConnexion, "PSExecInstallationPath", string.Empty, APPLICATION_FILE_NAME
                , "Sysinternal PSTools - PSExec", string.Empty, "http://technet.microsoft.com/en-us/sysinternals/bb896649", SvgNames.PSExec));
            DefaultVisibility = MacroScriptToolVisibility.SessionHost;
        }

        public override bool IsQuickScriptSupported => true;

        public override BaseSessionToolRunner CreateRunner()
        {
            return null;
        }

        public override QuickScriptMessage GetQuickScriptMessage(Connection connection)
        {
            return new QuickScriptMessage()
            {
                Type = QuickScriptMessage.QuickScriptMessageType.Run, 
                CommandLine = connection.CommandLine,
                RunAsAdministrator = connection.Cmd.RunAsAdministrator,
                UseDefaultWorkingDirectory = string.IsNullOrEmpty(connection.CommandLineWorkingDirectory),
                WorkingDirectory = connection.CommandLineWorkingDirectory,
                KeepOpen = true
            };
        }
    }
}
