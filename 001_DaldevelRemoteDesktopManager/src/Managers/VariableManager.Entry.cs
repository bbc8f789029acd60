using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class VariableManager
    {
        /// <summary>
        /// Expands the entry's host variables, then the global and environment variables. With
        /// <paramref name="escapeForUrl"/>, the entry's values are escaped for use in an address.
        /// </summary>
        internal static string FormatAddhoc(string value, bool escapeForUrl, Connection connection)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (connection != null)
            {
                Func<string, string> escape = text => escapeForUrl ? Uri.EscapeDataString(text ?? string.Empty) : text ?? string.Empty;
                value = value.Replace(HostWithoutDomainVariable, escape(GetHostWithoutDomain(connection.Host)), StringComparison.OrdinalIgnoreCase)
                    .Replace(HostVariable, escape(connection.Host), StringComparison.OrdinalIgnoreCase);
            }

            return ExpandVariables(value);
        }
    }
}
