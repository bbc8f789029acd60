// Namespaces the business files name in their usings and that hold nothing the build uses yet.

namespace Client.Controller
{
}

namespace Client.Converters
{
}

namespace Client.Enums
{
}

namespace Client.PropertyGrids.EditEditor
{
}

namespace Client.Services
{
}

namespace Client.ValidationRules
{
}

namespace Core
{
}

namespace Daldevel.Automation.Data
{
}

namespace Daldevel.CompilationDirectives
{
}

namespace Daldevel.CreateDatabase
{
}

namespace Daldevel.Forms
{
}

namespace Daldevel.HandleBarHelpers
{
}

namespace Daldevel.IdentityModel
{
}

namespace Daldevel.Images
{
}

namespace Daldevel.Offline.Otp
{
}

namespace Daldevel.OPVault.Style
{
}

namespace Daldevel.RemoteDesktopManager.AddOn
{
}

namespace Daldevel.RemoteDesktopManager.Business.Connections.Attributes
{
}

namespace Daldevel.RemoteDesktopManager.Business.Connectors.ControlUp
{
}

namespace Daldevel.RemoteDesktopManager.Business.Connectors.CyberArkDashboard
{
}

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Google.drive
{
}

namespace Daldevel.RemoteDesktopManager.Business.Connectors.ITerm2
{
}

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Locale
{
}

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Sql.DbSource
{
}

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Terminal
{
}

namespace Daldevel.RemoteDesktopManager.Business.Editors.ControlUp
{
}

namespace Daldevel.RemoteDesktopManager.Business.Editors.CyberArkDashboard
{
}

namespace Daldevel.RemoteDesktopManager.Business.Editors.FileExplorer
{
}

namespace Daldevel.RemoteDesktopManager.Business.Editors.Host
{
}

namespace Daldevel.RemoteDesktopManager.Business.Editors.NativePortForward
{
}

namespace Daldevel.RemoteDesktopManager.Business.Editors.Sql.DataReport
{
}

namespace Daldevel.RemoteDesktopManager.Business.NativeScp
{
}

namespace Daldevel.RemoteDesktopManager.Business.Results
{
}

namespace Daldevel.RemoteDesktopManager.Business.Utils
{
}

namespace Daldevel.RemoteDesktopManager.Client.Views.Controls
{
}

namespace Daldevel.RemoteDesktopManager.Client.Windows.Attachments
{
}

namespace Daldevel.RemoteDesktopManager.Controls
{
}

namespace Daldevel.RemoteDesktopManager.Core.Utils
{
}

namespace Daldevel.RemoteDesktopManager.DataSource
{
}

namespace Daldevel.RemoteDesktopManager.Enums
{
}

namespace Daldevel.RemoteDesktopManager.Exceptions
{
}

namespace Daldevel.RemoteDesktopManager.Json
{
}

namespace Daldevel.RemoteDesktopManager.Localization
{
}

namespace Daldevel.RemoteDesktopManager.Managers.BusinessManager
{
    /// <summary>
    /// The options as the dashboards read them.
    /// </summary>
    static class OptionService
    {
        /// <summary>
        /// Reads OptionManager.Options anew on every access and keeps no copy, so a reader always
        /// gets the value held at that moment, even after the options change or the Options object
        /// is replaced. The number is passed on exactly as stored. Zero or a negative value reaches
        /// the caller unchanged, so any range check belongs to whoever uses it. The property is
        /// internal, and the class has no access modifier, so it defaults to internal. Both can
        /// therefore be reached only from code in the same assembly.
        /// </summary>
        internal static int NotificationExpiringDays => OptionManager.Options.NotificationExpiringDays;
    }
}

namespace Daldevel.RemoteDesktopManager.Model
{
}

namespace Daldevel.RemoteDesktopManager.NDM3.Core
{
}

namespace Daldevel.RemoteDesktopManager.Plugins
{
}

namespace Daldevel.RemoteDesktopManager.Plugins.BuiltIn.AutomationAPI.BLL
{
}

namespace Daldevel.RemoteDesktopManager.Plugins.BuiltIn.AutomationAPI.Mappers
{
}

namespace Daldevel.RemoteDesktopManager.Presentation
{
}

namespace Daldevel.RemoteDesktopManager.ScriptConsole
{
}

namespace Daldevel.RemoteDesktopManager.Scripting
{
}

namespace Daldevel.RemoteDesktopManager.Shared.Managers
{
}

namespace Daldevel.RemoteDesktopManager.Shell
{
}

namespace Daldevel.RemoteDesktopManager.Tools.Model
{
}

namespace Daldevel.RemoteDesktopManager.UserControls
{
}

namespace Daldevel.RemoteDesktopManager.Utils
{
}

namespace Daldevel.RemoteDesktopManager.Views
{
}

namespace Daldevel.RemoteDesktopManager.Web
{
}

namespace Daldevel.Resources.Translation
{
}

namespace Daldevel.VisualWebView
{
}

namespace GtkExtensions.Extensions
{
}

namespace RemoteDesktopManager.Plugins.BuiltIn.AutomationAPI
{
}

namespace RemoteDesktopManager.Rpc
{
}
