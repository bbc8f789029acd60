using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The variables of the program, written $NAME$ in entry fields, and their expansion.
    /// </summary>
    static partial class VariableManager
    {
        private static readonly Dictionary<string, string> GlobalVariables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Expands the environment variables written %NAME%.
        /// </summary>
        internal static string ExpandEnvironmentVariables(string value)
            => string.IsNullOrEmpty(value) ? value : Environment.ExpandEnvironmentVariables(value);

        /// <summary>
        /// Expands the global variables, then the environment variables written %NAME%.
        /// </summary>
        internal static string ExpandVariables(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (GlobalVariables.Count == 0)
            {
                Initialize();
            }

            lock (GlobalVariables)
            {
                foreach (var variable in GlobalVariables)
                {
                    value = value.Replace("$" + variable.Key + "$", variable.Value, StringComparison.OrdinalIgnoreCase);
                }
            }

            return Environment.ExpandEnvironmentVariables(value);
        }

        /// <summary>
        /// Replaces in the text the variables of the entry ($NAME$, $HOST$ and the host forms,
        /// $DOMAIN$, $GROUP$, and $PASSWORD$ when <paramref name="allowPassword"/>), then, when
        /// asked, the global variables and the environment variables. A replaced value is put in
        /// double quotes with <paramref name="quoteValues"/>. Variables in the values are replaced
        /// too, down to <paramref name="depth"/> further passes.
        /// </summary>
        /// <summary>
        /// Replaces the variables of the entry and the global ones, passwords left out.
        /// </summary>
        internal static string ReplaceVariables(string value, Business.Connection connection, int depth, bool includeEnvironmentVariables)
            => ReplaceVariables(value, false, true, connection, depth, includeEnvironmentVariables, false);

        internal static string ReplaceVariables(string value, bool allowPassword, bool includeGlobalVariables, Business.Connection connection, int depth, bool includeEnvironmentVariables, bool quoteValues)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var host = connection?.Host ?? string.Empty;
            var entryVariables = new Dictionary<string, string>
            {
                ["NAME"] = connection?.Name,
                [HostVariable.Trim('$')] = host,
                [HostParentVariable.Trim('$')] = host,
                [HostWithoutDomainVariable.Trim('$')] = GetHostWithoutDomain(host),
                ["DOMAIN"] = connection?.HostDomain,
                ["GROUP"] = connection?.Group,
            };
            if (allowPassword)
            {
                entryVariables["PASSWORD"] = connection?.HostPassword;
            }

            var result = value;
            foreach (var variable in entryVariables)
            {
                var text = variable.Value ?? string.Empty;
                result = result.Replace("$" + variable.Key + "$", quoteValues ? "\"" + text + "\"" : text, StringComparison.OrdinalIgnoreCase);
            }

            if (includeGlobalVariables)
            {
                result = ExpandVariables(result);
            }
            else if (includeEnvironmentVariables)
            {
                result = ExpandEnvironmentVariables(result);
            }

            return depth > 0 && result != value ? ReplaceVariables(result, allowPassword, includeGlobalVariables, connection, depth - 1, includeEnvironmentVariables, quoteValues) : result;
        }

        /// <summary>
        /// Reads the values of the global variables again, as they are now.
        /// </summary>
        internal static void Initialize()
        {
            lock (GlobalVariables)
            {
                GlobalVariables["USERNAME"] = Environment.UserName;
                GlobalVariables["MACHINENAME"] = Environment.MachineName;
                GlobalVariables["HOME"] = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                GlobalVariables["DATE"] = DateTime.Now.ToShortDateString();
                GlobalVariables["TIME"] = DateTime.Now.ToShortTimeString();
            }
        }

        internal const string HostParentVariable = "$PARENT_HOST$";

        internal const string HostVariable = "$HOST$";

        internal const string HostWithoutDomainVariable = "$HOST_WITHOUT_DOMAIN$";

        /// <summary>
        /// "server.example.com" gives "server"; an IP address is given back as it is.
        /// </summary>
        internal static string GetHostWithoutDomain(string host)
        {
            if (string.IsNullOrEmpty(host) || System.Net.IPAddress.TryParse(host, out _))
            {
                return host;
            }

            var index = host.IndexOf('.');
            return index > 0 ? host.Substring(0, index) : host;
        }
    }
}
