/*
 * Base for every session-tool type descriptor. It reads the base TypeValue as a
 * SessionToolConnectionType and derives the category, NameID and TypeID from it. Defaults are:
 * runs standalone, Core visibility, and no quick-script message. Subclasses supply a runner
 * through CreateRunner and may build a QuickScriptMessage. ParseCommandLine is their shared helper
 * for splitting a script path from its arguments.
 */
using System;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Drawing;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business
{
    public abstract class SessionToolConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public bool CanExecuteStandalone { get; set; }

        /// <summary>
        /// Database maps to System, and the listed script types map to Scripts. Every other type
        /// maps to Tools, so PSExec gives Tools and PowerShell gives Scripts.
        /// </summary>
        public MacroScriptToolCategory Category =>
            ConnectionType == SessionToolConnectionType.Database ? MacroScriptToolCategory.System
            : ConnectionType == SessionToolConnectionType.RemoteCmd || ConnectionType == SessionToolConnectionType.RemoteWMIC
              || ConnectionType == SessionToolConnectionType.VBScript || ConnectionType == SessionToolConnectionType.WaspPowerShell
              || ConnectionType == SessionToolConnectionType.PowerShell || ConnectionType == SessionToolConnectionType.PowerShellLocal
              || ConnectionType == SessionToolConnectionType.PowershellFromFile || ConnectionType == SessionToolConnectionType.CommandLine
              || ConnectionType == SessionToolConnectionType.AppleScript
              ? MacroScriptToolCategory.Scripts
            : MacroScriptToolCategory.Tools;

        public SessionToolConnectionType ConnectionType
        {
            get => (SessionToolConnectionType)TypeValue;
            protected set => TypeValue = value;
        }

        public MacroScriptToolVisibility DefaultVisibility { get; protected set; }

        public virtual string HelpDescription => $@"This entry is used to integrate a '{Name}' session/script/tool.";

        public override ImagePaletteType ImagePaletteType => ImagePaletteType.ActionItem_LightTheme_Icon;

        public virtual bool IsQuickScriptSupported => false;

        /// <summary>
        /// The type name with the suffix removed, so PSExecSessionToolConnectionTypeDescriptor
        /// gives "PSExec".
        /// </summary>
        public override string NameID => GetType().Name.Replace("SessionToolConnectionTypeDescriptor", string.Empty);

        public override string TypeID => SessionToolTypeService.GetTypeID(ConnectionType, SubType);

        public abstract BaseSessionToolRunner CreateRunner();

        /// <summary>
        /// Subclass constructors run after these defaults, so one can change DefaultVisibility, as
        /// the PSExec, WMI and Wasp descriptors do.
        /// </summary>
        protected SessionToolConnectionTypeDescriptor(string name, SessionToolConnectionType connectionType, string svgName) : base(name, connectionType, null, null, svgName)
        {
            CanExecuteStandalone = true;
            DefaultVisibility = MacroScriptToolVisibility.Core;
        }

        /// <summary>
        /// Null maps to Core. Any other value must unbox to the enum, and a value boxed as an
        /// unrelated type throws InvalidCastException.
        /// </summary>
        public static SessionToolConnectionType ToSessionToolConnectionType(object connectionTypeValue)
        {
            if (connectionTypeValue == null)
            {
                return SessionToolConnectionType.Core;
            }
            return (SessionToolConnectionType)connectionTypeValue;
        }

        public virtual QuickScriptMessage GetQuickScriptMessage(Connection connection)
        {
            return null;
        }
        
        public bool IsOfType(SessionToolConnectionType connectionType, string connectionSubType)
        {
            // The subtypes are compared in upper case with null treated as empty, so null matches
            // "" and "sql" matches "SQL".
            return ConnectionType == connectionType && StringUtils.NullToEmpty(SubType).ToUpper() == StringUtils.NullToEmpty(connectionSubType).ToUpper();
        }

        public override bool IsOfType(object connectionType, string connectionSubType)
        {
            return ConnectionType == ToSessionToolConnectionType(connectionType) && StringUtils.NullToEmpty(SubType).ToUpper() == StringUtils.NullToEmpty(connectionSubType).ToUpper();
        }

        /// <summary>
        /// Returns false and leaves both refs unchanged when the extension or command line is empty
        /// or the extension is not found. A missing dot is added, so "ps1" becomes ".ps1".
        /// </summary>
        protected bool ParseCommandLine(string extension, ref string commandLine, ref string args)
        {
            if (string.IsNullOrEmpty(extension))
            {
                return false;
            }

            if (string.IsNullOrEmpty(commandLine))
            {
                return false;
            }

            if (!extension.StartsWith("."))
            {
                extension = "." + extension;
            }

            // An ordinal, case-sensitive search for the first occurrence, so ".PS1" does not match
            // ".ps1".
            var iIndex = commandLine.IndexOf(extension, StringComparison.Ordinal);
            if (iIndex == -1)
            {
                return false;
            }

            int iIndexLength = extension.Length;

            // Everything after the extension, trimmed. A leading quote, which is the closing quote
            // of a quoted path, is removed, so "\" -x 1" becomes "-x 1".
            args = commandLine.Substring(iIndex + iIndexLength, commandLine.Length - iIndex - iIndexLength).Trim();
            if (args.StartsWith("\""))
            {
                args = args.Substring(1, args.Length - 1).Trim();
            }

            // An opening quote is skipped, and the path ends right after the extension, so
            // "\"C:\\a.ps1\" -x" gives C:\\a.ps1.
            int iStartIndex = commandLine.StartsWith("\"") ? 1 : 0;
            commandLine = commandLine.Substring(iStartIndex, iIndex + iIndexLength - iStartIndex);

            return true;
        }
    }
}
