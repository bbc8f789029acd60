/*
 * Static facade over TemplateService for creating connections from templates, finding a template
 * by ID and choosing a host connector template from a set of IDs. It also copies chosen settings
 * between connections. Every method forwards its arguments in order, defaults included.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class TemplateManager
    {
        internal static bool IsLocalTemplateSupported => TemplateService.IsLocalTemplateSupported;

        /// <summary>
        /// Every apply flag defaults to true except applyVPN and applyCustomImage, which default to
        /// false. A call naming only destination and source therefore asks for all listed settings
        /// except VPN and custom image.
        /// </summary>
        internal static void ApplySpecificSettingsToTemplate(Connection destination, Connection source, bool applyHost = true, bool applyUsername = true, bool applyDomain = true, bool applyPassword = true, bool applyDescription = true, bool applyGroup = true, bool applyVPN = false, bool applyInformation = true, bool applyCustomImage = false)
            => TemplateService.ApplySpecificSettingsToTemplate(destination, source, applyHost, applyUsername, applyDomain, applyPassword, applyDescription, applyGroup, applyVPN, applyInformation, applyCustomImage);

        internal static Connection CreateDefaultTypeTemplate(GroupConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
            => TemplateService.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);

        /// <summary>
        /// allowEmpty defaults to true and is forwarded unchanged.
        /// </summary>
        internal static Connection CreateFromTemplate(string id, bool allowEmpty = true)
            => TemplateService.CreateFromTemplate(id, allowEmpty);

        internal static Connection FindTemplate(string id)
            => TemplateService.FindTemplate(id);

        internal static Connection SelectHostConnectorTemplate(Guid[] templatesID, bool allowLocalTemplates)
            => TemplateService.SelectHostConnectorTemplate(templatesID, allowLocalTemplates);
    }
}
