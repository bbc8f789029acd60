/*
 * Describes the API key kind of credential resolver entry. It hands out a CredentialApiKeyResolver
 * for a credentials connection and offers one extra clipboard action, at index 0, that copies the
 * entry's API key. It also turns the API ID, key, URL and tenant ID into overview rows for HTML
 * export. The three GetCustomClipboard methods and ExecuteCustomClipboard must agree on the index:
 * only 0 is answered, and any other index gets null, false or no action, so a second action needs
 * all four changed together.
 */
using System.Collections.Generic;
using System.Linq;

using Daldevel.RemoteDesktopManager.Enums;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Utils;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ApiKeyCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
    {
        /// <summary>
        /// Passes the display label, the ApiKey type value and the SVG name to the base descriptor;
        /// nothing else is set here.
        /// </summary>
        public ApiKeyCredentialResolverConnectionTypeDescriptor() : base(BusinessResources.CredentialResolverConnectionType_ApiKey, CredentialResolverConnectionType.ApiKey, SvgNames.ApiKey)
        {
        }

        /// <summary>
        /// Each call builds a fresh resolver bound to the given credentials connection; no resolver
        /// is kept on the descriptor.
        /// </summary>
        public override CredentialResolver CreateResolver(CredentialsConnection credentialsConnection)
        {
            return new CredentialApiKeyResolver(credentialsConnection);
        }

        public override void ExecuteCustomClipboard(Connection connection, int index)
        {
            if (index != 0)
            {
                return;
            }
            
            // This viewed-password message becomes the comment passed with the manager's copy
            // record below.
            var keyComment = ConnectionManager.GetMessagePasswordViewed(connection);
            // When ProcessStatus returns false for this connection the method stops here, so the
            // key is not copied, recorded or announced.
            if (!ConnectionStatusUIManager.ProcessStatus(connection, true))
            {
                return;
            }

            // The key reaches the clipboard before any recording call, so the records are only
            // written once a copy has been made.
            ClipboardService.Copy(connection.Credentials.APIKey);

            // The copy is recorded twice under the API key label: once through the manager with
            // the viewed-password comment, then through the service without it.
            DataEntryConnectionTypeManager.TouchCopyCustomData(connection, UIResources.lblApiKey, keyComment);

            DataEntryConnectionTypeService.TouchCopyCustomData(connection, UIResources.lblApiKey);

            TrayNotifierManager.ShowStatusToolTip(MsgResources.ClipboardNotification, string.Format(MsgResources.CustomDataCopiedInTheClipboard, UIResources.lblApiKey), ImageResources.GetSvgLargeImage(SvgNames.CopyApiKey, ImagePaletteType.DarkGreenWithWhite));
        }

        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            // Rows come out in a fixed order: API ID, API key, URL, tenant ID.
            return new List<OverviewRow>
            {
                new OverviewRow
                {
                    ClassName = "APIID",
                    Label = UIResources.lblApiID,
                    Value = connection.Credentials.APIID
                },
                new OverviewRowPassword(UIResources.lblApiKey,
                    connection.Credentials.APIKey,
                    parameters.Password,
                    parameters.Mode != HtmlExportMode.Pdf &&
                    !SecurityManager.RevealPasswordDisabled &&
                    SecurityManager.AllowRevealPassword(connection, false)),
                new OverviewRowHref
                {
                    ClassName = "APIUrl",
                    Label = UIResources.lblUrl,
                    Value = connection.Credentials.APIUrl,
                    Href = connection.Credentials.APIUrl,
                    ButtonSvg = ImageResources.GetSvgRaw(SvgNames.OpenWeb, ImagePaletteType.DarkGreenWithWhite)
                },
                new OverviewRow
                {
                    ClassName = "TenantID",
                    Label = UIResources.lblTenantID,
                    Value = connection.Credentials.TenantID
                }

            }.ToArray();
        }

        public override bool GetCustomClipboardIsPassword(Connection connection, int index)
        {
            // Index 0, the API key copy, is the only action reported as a password.
            if (index == 0)
            {
                return true;
            }

            return false;
        }

        public override string GetCustomClipboardSvgName(Connection connection, int index)
        {
            // Indexes other than 0 get null, matching how GetCustomClipboardText answers them.
            if (index != 0)
            {
                return null;
            }

            return SvgNames.CopyApiKey;
        }

        public override string GetCustomClipboardText(Connection connection, int index)
        {
            if (index != 0)
            {
                return null;
            }

            return UIResources.mnuClipboardApiKey;
        }
    }
}
