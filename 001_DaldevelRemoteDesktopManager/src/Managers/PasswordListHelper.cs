using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Orders the accounts of a password-list credential.
    /// </summary>
    public static class PasswordListHelper
    {
        /// <summary>
        /// Sorted by the chosen field, without case; None keeps the order of the list.
        /// </summary>
        public static PasswordListItem[] SortPasswordListItems(PasswordListItem[] items, PasswordListSortPriority priority)
        {
            Func<PasswordListItem, string> key = priority switch
            {
                PasswordListSortPriority.User => item => item.User,
                PasswordListSortPriority.Domain => item => item.Domain,
                PasswordListSortPriority.Description => item => item.Description,
                _ => null,
            };

            return key == null ? items : items.OrderBy(item => key(item) ?? string.Empty, StringComparer.CurrentCultureIgnoreCase).ToArray();
        }
    }
}
