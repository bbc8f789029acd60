namespace Daldevel.RemoteDesktopManager.Kernel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using PasswordManagerAccess.OnePassword;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The prompts that pick an entry of an outside vault.
    /// </summary>
    public static partial class UIService
    {
        /// <summary>
        /// Lets the user pick one of the items of the Bitwarden vault signed in to last.
        /// </summary>
        public static ISelectBitwardenPasswordEntryResult ShowSelectBitwardenEntry()
        {
            var items = BitwardenManager.Items;
            var index = ShowSelectVaultItem(UIResources.gbBitwardenEntry, items.Select(item => string.IsNullOrEmpty(item.UserName) ? item.Name : $"{item.Name} ({item.UserName})").ToArray());
            return new SelectBitwardenPasswordEntryResult { Canceled = index < 0, SelectedAccount = index < 0 ? null : items[index] };
        }

        /// <summary>
        /// Lets the user pick one of the entries of the 1Password vaults of the session.
        /// </summary>
        public static SelectOnePasswordWebEntryResult ShowSelectOnePasswordWebEntry(VaultInfo[] vaults, Session session)
        {
            var entries = new List<(VaultInfo Vault, Account Account)>();
            foreach (var vault in vaults ?? new VaultInfo[0])
            {
                entries.AddRange(PasswordManagerAccess.OnePassword.Client.GetAccounts(vault, session).Select(account => (vault, account)));
            }

            var index = ShowSelectVaultItem(UIResources.gbOnePasswordEntry, entries.Select(entry => $"{entry.Vault.Name}\\{entry.Account.Name}").ToArray());
            return index < 0
                ? new SelectOnePasswordWebEntryResult { Canceled = true }
                : new SelectOnePasswordWebEntryResult { Account = entries[index].Account, VaultID = entries[index].Vault.Id };
        }

        /// <summary>
        /// The index of the item the user picks in a list; -1 when the user cancels or the list
        /// is empty.
        /// </summary>
        private static int ShowSelectVaultItem(string title, string[] items)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new Dialog(title, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                var store = new ListStore(typeof(string));
                Array.ForEach(items, item => store.AppendValues(item));
                var list = new TreeView(store) { HeadersVisible = false };
                list.AppendColumn(string.Empty, new CellRendererText(), "text", 0);
                list.RowActivated += (sender, args) => dialog.Respond(ResponseType.Ok);
                if (items.Length > 0)
                {
                    list.Selection.SelectPath(new TreePath(new[] { 0 }));
                }

                var scrolled = new ScrolledWindow { BorderWidth = 12, HeightRequest = 240, WidthRequest = 360, ShadowType = ShadowType.In };
                scrolled.Add(list);
                dialog.ContentArea.PackStart(scrolled, true, true, 0);
                dialog.ShowAll();
                var index = (ResponseType)dialog.Run() == ResponseType.Ok && list.Selection.GetSelected(out var iter) ? store.GetPath(iter).Indices[0] : -1;
                dialog.Dispose();
                return index;
            });
        }
    }
}
