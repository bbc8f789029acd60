using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Server.Pam.Dto;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Security;
using System.Text.RegularExpressions;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ProtocolHandlerManager
    {
        /// <summary>
        /// Carries every value ParseUri reads from a link. The string values are URL-decoded and
        /// are empty when the key is absent, and Password arrives as a SecureString.
        /// </summary>
        public class ProtocolHandlerResult
        {
            public ProtocolHandlerAction Action { get; set; }
            public string ConnectionID { get; set; }
            public string CredentialID { get; set; }
            public string CustomField1 { get; set; }
            public string CustomField2 { get; set; }
            public string CustomField3 { get; set; }
            public string CustomField4 { get; set; }
            public string CustomField5 { get; set; }
            public string DataSourceID { get; set; }
            public string Department { get; set; }
            public string Domain { get; set; }
            public string DynamicCredentialID { get; set; }
            public string Filter { get; set; }
            public string HostName { get; set; }
            public SecureString Password { get; set; }
            public string PortText { get; set; }
            public string RDGateway { get; set; }
            public string Repository { get; set; }
            public string UserName { get; set; }
            public string TabPage { get; set; }
            public string TabTitle { get; set; }
            public string TemplateID { get; set; }
        }

        /// <summary>
        /// These wrappers all use ExtractUrlOpenParameter, so the name match ignores case and the
        /// returned value is not URL-decoded.
        /// </summary>
        public static string ExtractAccessRequestIDParameter(Uri url)
        {
            return ExtractUrlOpenParameter(url, "accessrequestID");
        }

        public static string ExtractDataSourceUrlOpenParameter(Uri url)
        {
            return ExtractUrlOpenParameter(url, "datasource");
        }

        public static string ExtractPAMCredentialOpenParameter(Uri url)
        {
            return ExtractUrlOpenParameter(url, "pamcheckoutid");
        }

        public static string ExtractRepositoryUrlOpenParameter(Uri url)
        {
            return ExtractUrlOpenParameter(url, "repository");
        }

        public static string ExtractSessionUrlOpenParameter(Uri url)
        {
            return ExtractUrlOpenParameter(url, "session");
        }

        public static string ExtractUrlDefaultParameter(Uri url)
        {
            return ExtractUrlOpenParameter(url, "parameter");
        }

        public static string GenerateAccessRequestUri(ProtocolHandlerAction action, string accessRequestID)
        {
            return string.Format("rdm://{0}?accessrequestID={1}", action, accessRequestID);
        }

        public static string GenerateAccessRequestUri(ProtocolHandlerAction action, Guid accessRequestID) => GenerateAccessRequestUri(action, accessRequestID.ToString());

        public static string GenerateFilterUri(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            // The value is appended as given, without URL encoding; an empty value yields no link
            // at all.
            return @"rdm://action?Filter=" + value;
        }

        public static string GeneratePamCheckoutUri(PamCheckout pamCheckout, ProtocolHandlerAction action)
        {
            if (pamCheckout == null)
            {
                return string.Empty;
            }

            var uriAction = action == ProtocolHandlerAction.ApprovePAM
               ? "approvePAM"
               : action == ProtocolHandlerAction.CheckInPAM
               ? "checkInPAM" : string.Empty;

            if (string.IsNullOrEmpty(uriAction))
            {
                return string.Empty;
            }

            return string.Format("rdm://{1}?pamCheckoutID={0}", pamCheckout.ID, uriAction);
        }

        public static string GenerateUri(Connection connection, ProtocolHandlerAction action)
        {
            if (connection == null)
            {
                return string.Empty;
            }

            // Edit, View and Select each get their own lowercase host; any other action, Find
            // included, falls back to open.
            var uriAction = action == ProtocolHandlerAction.Edit
                   ? "edit"
                   : action == ProtocolHandlerAction.View
                   ? "view"
                   : action == ProtocolHandlerAction.Select
                   ? "select" : "open";

            // A template is linked by its Template ID with a Host=? placeholder. Other entries are
            // linked by Repository and Session, and a private entry uses the current user's info
            // ID as its repository instead of the data source's repository.
            if (connection.IsTemplate)
            {
                return string.Format("rdm://{2}?DataSource={0}&Template={1}&Host=?", DataSourceManager.DBID, connection.ID, uriAction);
            }
            else
            {
                var repo = ConnectionManager.DataSource.RepositoryID;
                if (connection.IsPrivate)
                {
                    repo = SecurityManager.UserInfoIDValue;
                }
                return string.Format("rdm://{3}?DataSource={0}&Repository={1}&Session={2}", DataSourceManager.DBID, repo, connection.ID, uriAction);
            }
        }

        public static string GenerateUriAction(ProtocolHandlerAction action, string parameter = null)
        {
            if (!string.IsNullOrEmpty(parameter))
            {
                // The parameter is inserted unencoded; ExtractUrlDefaultParameter reads it back
                // from the parameter key.
                return string.Format("rdm://{0}?parameter={1}", action, parameter);
            }
            return string.Format("rdm://{0}", action);
        }

        public static int? Process(string argument)
        {
            // A link that fails to parse, or carries none of a data source, entry, template,
            // filter or host, is ignored.
            var result = ParseUri(argument);

            if (result == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(result.DataSourceID) && string.IsNullOrEmpty(result.ConnectionID) && string.IsNullOrEmpty(result.TemplateID) && string.IsNullOrEmpty(result.Filter) && string.IsNullOrEmpty(result.HostName))
            {
                return null;
            }

            // All parsed values are handed over only through AutoOpenManager's static properties;
            // every path of this method returns null.
            AutoOpenManager.Action = result.Action;
            AutoOpenManager.DataSourceID = StringUtils.ToGuid(result.DataSourceID);
            AutoOpenManager.ConnectionIDs = new Guid[] { StringUtils.ToGuid(result.ConnectionID) };
            AutoOpenManager.CredentialID = result.CredentialID;
            AutoOpenManager.DynamicCredentialID = result.DynamicCredentialID;
            AutoOpenManager.Department = result.Department;
            AutoOpenManager.Repository = result.Repository;
            AutoOpenManager.HostName = result.HostName;
            AutoOpenManager.PortText = result.PortText;
            AutoOpenManager.UserName = result.UserName;
            AutoOpenManager.Domain = result.Domain;
            AutoOpenManager.Password = result.Password;
            AutoOpenManager.RDGateway = result.RDGateway;

            AutoOpenManager.TabPageText = result.TabPage;
            AutoOpenManager.TabTitle = result.TabTitle;
            AutoOpenManager.TemplateID = result.TemplateID;
            AutoOpenManager.Filter = result.Filter;
            AutoOpenManager.CustomField1 = result.CustomField1;
            AutoOpenManager.CustomField2 = result.CustomField2;
            AutoOpenManager.CustomField3 = result.CustomField3;
            AutoOpenManager.CustomField4 = result.CustomField4;
            AutoOpenManager.CustomField5 = result.CustomField5;

            return null;
        }

        private static string ExtractUrlOpenParameter(Uri url, string paramName)
        {
            if (url == null)
            {
                return string.Empty;
            }

            // Strips the '?' and splits on '&'. For example, "?session=abc&x=1" gives
            // ["session=abc", "x=1"], and for the name "session" the result is "abc".
            string[] param = url.Query.Replace("?", string.Empty).Split('&');
            int index = GetParameterIndex(param, paramName);
            if (index < 0)
            {
                return string.Empty;
            }

            param = param[index].Split('=');
            if (ArrayUtils.IsNullOrEmpty(param))
            {
                return string.Empty;
            }

            // A segment without '=' gives an empty string. A value that itself contains '=' is cut
            // off at that second '=', because only index 1 is returned.
            if (param.Length < 2)
            {
                return string.Empty;
            }

            return param[1];
        }

        private static string GetParameter(Dictionary<string, string> parameters, string property, bool decode = true)
        {
            // ParseQueryString uppercased every key, so callers must pass uppercase property
            // names, or the lookup misses and returns an empty string.
            if (!parameters.ContainsKey(property))
            {
                return string.Empty;
            }

            if (!decode)
            {
                return parameters[property];
            }

            return HtmlUtils.UrlDecode(parameters[property]);
        }

        private static int GetParameterIndex(string[] values, string paramName)
        {
            for (int i = 0; i < values.Length; i++)
            {
                // The match is a case-insensitive prefix test, so the first segment that starts
                // with the name wins, even when its key is longer than the name.
                if (values[i].ToLower().StartsWith(paramName.ToLowerInvariant()))
                {
                    return i;
                }
            }

            return -1;
        }

        private static Dictionary<string, string> ParseQueryString(string query)
        {
            // Everything after the first '?' is split into pairs. An empty query has no '?', so
            // IndexOf gives -1, the substring starts at 0, and the result is an empty dictionary.
            string[] queryParameters = query.Substring(query.IndexOf("?", StringComparison.Ordinal) + 1).Split('&');

            Dictionary<string, string> queryParametersDictionary = new Dictionary<string, string>();

            foreach (var queryParameter in queryParameters)
            {
                string[] param = queryParameter.Split('=');
                // Pairs with no '=' or with more than one are dropped. Keys are uppercased, so
                // "session" and "Session" collide, and a repeated key makes Dictionary.Add throw
                // ArgumentException.
                if (param.Length == 2)
                {
                    queryParametersDictionary.Add(param[0].ToUpper(), param[1]);
                }
            }

            return queryParametersDictionary;
        }

        private static ProtocolHandlerResult ParseUri(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            // Each value is decoded once, after the split, by GetParameter.
            value = value.TrimEnd('/');

            // Backslashes and spaces are escaped so the text passes the well-formed URI check.
            value = value.Replace("\\", "%5C");
            value = value.Replace(" ", "%20");

            // A quoted Filter value loses its quotes after the escaping above, so Filter="a b"
            // becomes Filter="a%20b" and then Filter=a%20b. The pattern stops at the next double
            // quote.
            var ignoreSlashRegex = "Filter=\"((?!\").)*\"";
            var matchString = Regex.Match(value, ignoreSlashRegex).ToString();
            var formattedMatchString = matchString.Replace("\"", string.Empty);

            value = Regex.Replace(value, ignoreSlashRegex, formattedMatchString);

            // Text that is not a well-formed absolute URI, such as text with no scheme, is
            // rejected before any value is read.
            if (!Uri.IsWellFormedUriString(value, UriKind.Absolute))
            {
                return null;
            }

            var uri = new Uri(value);
            var queryParameters = ParseQueryString(uri.Query);

            var action = ProtocolHandlerAction.None;
            // Uppercasing the host makes the action switch below case-insensitive.
            var host = uri.Host.ToUpperInvariant();
            // A Dropbox callback carries its token after access_token=. Other hosts search for
            // ?code=, but only the Dropbox case reads the resulting index.
            var code = host == "DROPBOXLOGIN" ? "access_token=" : "?code=";
            var urlCopy = uri.ToString();
            var index = uri.ToString().IndexOf(code, StringComparison.Ordinal);

            switch (host)
            {
                case "OPEN":
                    action = ProtocolHandlerAction.Open;
                    break;
                case "FIND":
                    action = ProtocolHandlerAction.Find;
                    break;
                case "VIEW":
                    action = ProtocolHandlerAction.View;
                    break;
                case "EDIT":
                    action = ProtocolHandlerAction.Edit;
                    break;
                case "SELECT":
                    action = ProtocolHandlerAction.Select;
                    break;
                // This host is recognized but builds no result.
                case "TELDEDEXLOGIN":
                    return null;
                // The token runs from access_token= up to the next '&'. The state runs up to the
                // next '&' or to the end, and it must equal DropBoxManager.OAuth2State before the
                // token is stored. Every outcome returns null, so Process acts on nothing.
                case "DROPBOXLOGIN":

                    if (index < 0)
                    {
                        return null;
                    }

                    var accessToken = urlCopy.SafeSubstring(index + code.Length);
                    accessToken = accessToken.SafeSubstring(0, accessToken.IndexOf("&", StringComparison.Ordinal));

                    // Fetch OAuth State
                    code = "state=";
                    index = uri.ToString().IndexOf(code, StringComparison.Ordinal);
                    if (index < 0)
                    {
                        return null;
                    }

                    // The state parameter is at the end of the return url
                    var state = urlCopy.SafeSubstring(index + code.Length);
                    index = state.IndexOf("&", StringComparison.Ordinal);

                    state = state.SafeSubstring(0, index == -1 ? state.Length : index);

                    if (state != DropBoxManager.OAuth2State)
                    {
                        LogManager.LogSilentError("Dropbox - Received OAuth state differs from the requests state", true);
                        return null;
                    }

                    DropBoxManager.DropboxAccessToken = accessToken;
                    return null;
            }

            // Any other host, such as a misspelled action, leaves the action as None and is
            // rejected.
            if (action == ProtocolHandlerAction.None)
            {
                return null;
            }

            // Absent keys give empty strings. DATASOURCE holds a DBID, which
            // FindDataSourceIDByDBID translates into the data source ID.
            var protocolHandlerResult = new ProtocolHandlerResult()
            {
                Action = action,
                DataSourceID = DataSourceManager.FindDataSourceIDByDBID(GetParameter(queryParameters, "DATASOURCE", true)),
                Department = GetParameter(queryParameters, "DEPARTMENT"),
                Repository = GetParameter(queryParameters, "REPOSITORY"),
                ConnectionID = GetParameter(queryParameters, "SESSION"),
                CredentialID = GetParameter(queryParameters, "CREDENTIAL"),
                DynamicCredentialID = GetParameter(queryParameters, "DYNAMICCREDENTIAL"),
                TemplateID = GetParameter(queryParameters, "TEMPLATE"),
                RDGateway = GetParameter(queryParameters, "RDGATEWAY"),
                HostName = GetParameter(queryParameters, "HOST"),
                PortText = GetParameter(queryParameters, "PORT"),
                UserName = GetParameter(queryParameters, "USERNAME"),
                Domain = GetParameter(queryParameters, "DOMAIN"),
                Password = GetParameter(queryParameters, "PASSWORD").ToSecureString(),
                TabPage = GetParameter(queryParameters, "TABPAGE"),
                CustomField1 = GetParameter(queryParameters, "CUSTOMFIELD1"),
                CustomField2 = GetParameter(queryParameters, "CUSTOMFIELD2"),
                CustomField3 = GetParameter(queryParameters, "CUSTOMFIELD3"),
                CustomField4 = GetParameter(queryParameters, "CUSTOMFIELD4"),
                CustomField5 = GetParameter(queryParameters, "CUSTOMFIELD5")
            };

            // HOSTNAME is read only when HOST is absent or empty, so HOST wins when both are
            // present.
            if (string.IsNullOrEmpty(protocolHandlerResult.HostName))
            {
                protocolHandlerResult.HostName = GetParameter(queryParameters, "HOSTNAME");
            }

            // TABTITLE replaces TITLE when it is non-empty; when only TITLE is given, that value
            // is kept.
            protocolHandlerResult.TabTitle = GetParameter(queryParameters, "TITLE");
            var tabTitle = GetParameter(queryParameters, "TABTITLE");
            if (!string.IsNullOrEmpty(tabTitle))
            {
                protocolHandlerResult.TabTitle = tabTitle;
            }

            // FILTER is read after the quote removal in the normalization step, so a quoted filter
            // arrives unquoted and decoded like the other values.
            protocolHandlerResult.Filter = GetParameter(queryParameters, "FILTER");

            return protocolHandlerResult;
        }
    }
}
