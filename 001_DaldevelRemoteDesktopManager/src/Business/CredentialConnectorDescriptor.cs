/*
 * Builds the rows shown when a credential entry is exported to HTML. ExportToHtml starts with a
 * host row. If the type descriptor supports credentials, it then adds either single user name,
 * domain and password rows, or, for a password list, one table of the list items the current user
 * may see. Rows from the matching credential type come next, and rows from ExportToHtmlCustom come
 * last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class CredentialConnectorDescriptor : ConnectionConnectorDescriptor
    {
        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            // A null connection or null parameters gives an empty array instead of an exception.
            if (connection == null || parameters == null)
            {
                return Array.Empty<OverviewRow>();
            }

            var rows = new List<OverviewRow>();
            rows.Add(new OverviewRow { ClassName = nameof(connection.Host), Label = UIResources.lblHost, Value = ConnectionTypeManager.GetHost(connection) });
            if (Descriptor.SupportCredentials)
            {
                // Passwords can be revealed only when the export mode is not NoCopyPaste,
                // revealing passwords is not disabled globally, and the security manager allows it
                // for this entry. The same flag goes to every password cell below.
                var canReveal = parameters.Mode != HtmlExportMode.NoCopyPaste && !SecurityManager.RevealPasswordDisabled && SecurityManager.AllowRevealPassword(connection);
                if (connection.Credentials.CredentialType != CredentialResolverConnectionType.List)
                {
                    var credentialInfo = GetCredentialInfo(connection, parameters.Mode);
                    if (credentialInfo != null)
                    {
                        rows.Add(new OverviewRow { ClassName = nameof(credentialInfo.UserName), Label = UIResources.lblUserName, Value = credentialInfo.UserName });
                        rows.Add(new OverviewRow { ClassName = nameof(credentialInfo.Domain), Label = UIResources.lblDomain, Value = credentialInfo.Domain });
                        // The password row and its mnemonic row appear only when the export asks
                        // for connection passwords and the password is not empty. The mnemonic row
                        // is never written without the password row.
                        if (parameters.IncludeConnectionPassword)
                        {
                            if (!string.IsNullOrEmpty(credentialInfo.Password))
                            {
                                rows.Add(new OverviewRowPassword(UIResources.lblPassword, credentialInfo.Password, parameters.Password, canReveal));
                                rows.Add(new OverviewRow { ClassName = nameof(connection.Credentials.MnemonicPassword), Label = UIResources.lblMnemonicPassword, Value = connection.Credentials.MnemonicPassword });
                            }
                        }
                    }
                }

                if (connection.Credentials.CredentialType == CredentialResolverConnectionType.List && connection.Credentials.PasswordList != null)
                {
                    // For a list type with a non-null list, this drops the host row added above,
                    // so the list table becomes the first row of the output.
                    rows.Clear();
                    PasswordListItem[] passwordList = null;
                    if (connection.Credentials.PasswordList != null)
                    {
                        if (SecurityManager.IsAdministrator)
                        {
                            passwordList = connection.Credentials.PasswordList;
                        }
                        else
                        {
                            // Administrators see the whole list. Other users see an item only when
                            // it has no roles or SecurityRoleManager.UserHasRole accepts its roles
                            // for the current user.
                            passwordList = connection.Credentials.PasswordList.Where(x => x.Roles == null || x.Roles.Length == 0 || SecurityRoleManager.UserHasRole(x.Roles, SecurityManager.UserInfoIDValue, SecurityManager.CurrentLoggedUserName)).ToArray();
                        }
                    }

                    if (passwordList == null)
                    {
                        return Array.Empty<OverviewRow>();
                    }

                    // Items are sorted by the entry's PasswordListSortPriority before rows are
                    // built, so the table order follows that setting.
                    passwordList = PasswordListHelper.SortPasswordListItems(passwordList.ToArray(), connection.Credentials.PasswordListSortPriority);

                    var rowPasswordList = new List<OverviewTable.Entry[]>();

                    foreach (var pwItem in passwordList)
                    {
                        // Each item becomes four cells in header order. The password cell is empty
                        // unless passwords are included, and only that cell carries the export
                        // password and the reveal flag.
                        rowPasswordList.Add(new[] {
                            new OverviewTable.Entry(pwItem.User, false),
                            new OverviewTable.Entry(pwItem.Domain, false),
                            new OverviewTable.Entry(parameters.IncludeConnectionPassword ? pwItem.Password : string.Empty, parameters.Password, canReveal),
                            new OverviewTable.Entry(pwItem.Description, false)
                        });
                    }
                    // Value is "Table" only when at least one item passed the filter. For example,
                    // a list whose every item needs a role the user lacks gives an empty table
                    // with an empty Value.
                    rows.Add(new OverviewTable { Headers = new[] { UIResources.lblUserName, UIResources.lblDomain, UIResources.lblPassword, UIResources.lblDescription }, Rows = rowPasswordList.ToArray(), Value = rowPasswordList.Count > 0 ? "Table" : string.Empty });
                }
            }

            // Credential-type rows are added whether or not the descriptor supports credentials,
            // and after the list table when one was built.
            var credentialType = CredentialTypeManager.Find(connection);
            if (credentialType != null)
            {
                rows.AddRange(credentialType.ExportToHtml(connection, parameters));
            }

            rows.AddRange(ExportToHtmlCustom(connection, parameters));
            return rows.ToArray();
        }
    }
}
