using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The variables a user can pick from.
    /// </summary>
    static partial class VariableManager
    {
        /// <summary>
        /// The variables the parameter asks for, as they are written in a field, sorted by name.
        /// </summary>
        internal static string[] GetVariables(SelectVariableParameter parameter)
        {
            var variables = new List<string>();
            if (parameter.IncludeEntry)
            {
                variables.AddRange(new[] { HostVariable, HostWithoutDomainVariable, HostParentVariable });
            }

            if (parameter.IncludeGlobal)
            {
                if (GlobalVariables.Count == 0)
                {
                    Initialize();
                }

                lock (GlobalVariables)
                {
                    variables.AddRange(GlobalVariables.Keys.Select(name => "$" + name + "$"));
                }
            }

            if (parameter.IncludeEnvironment)
            {
                variables.AddRange(Environment.GetEnvironmentVariables().Keys.Cast<object>().Select(name => "%" + name + "%"));
            }

            return variables.OrderBy(v => v.Trim('$', '%'), StringComparer.OrdinalIgnoreCase).ToArray();
        }
    }
}
