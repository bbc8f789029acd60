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
