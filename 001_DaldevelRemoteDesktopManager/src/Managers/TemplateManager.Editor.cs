using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class TemplateManager
    {
        /// <summary>
        /// The folders templates are listed under, in the data source and locally.
        /// </summary>
        internal static IEnumerable<string> TemplateFolders => TemplateService.Templates.Select(template => template.Template.Folder);

        /// <summary>
        /// The current data source keeps permissions on its templates.
        /// </summary>
        internal static bool IsPermissionSupported => DataSourceService.DataSource?.SupportTemplatePermissions ?? false;

        /// <summary>
        /// Whether the value fills the field the template requires: not blank, and matching its
        /// pattern when it has one. A refused value is told to the user.
        /// </summary>
        internal static bool VerifyMandatoryProperty(MandatoryPropertyEntity mandatoryProperty, string value)
        {
            var name = LocalizationManager.GetEnumText(mandatoryProperty.Property);
            if (string.IsNullOrWhiteSpace(value))
            {
                UIService.ShowValidationMessage(string.Format(MsgResources.TheFieldXIsMandatory, name));
                return false;
            }

            if (!string.IsNullOrEmpty(mandatoryProperty.Pattern) && !Regex.IsMatch(value, mandatoryProperty.Pattern))
            {
                UIService.ShowValidationMessage(string.Format(MsgResources.TheFieldXDoesNotHaveTheRequiredFormat, name));
                return false;
            }

            return true;
        }
    }
}
