/*
 * Backs the tray icon and taskbar preferences page. The constructor fills two visibility combos
 * from UIElementVisibility, selecting the stored values, and copies fifteen boolean options into
 * checkboxes. Save reads the combos back only when a row is active, copies each checkbox to its
 * option, and then calls TrayiconManager.RefreshIndicator. Save always returns true. Each checkbox
 * is read in the constructor and written in Save, so a new one has to be added in both places.
 */
using Client.Helpers;
using Client.Interfaces;
using Client.Managers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System;

namespace Client.Views.Preferences.UserInterfacePreferences
{
    public class TaskbarUserInterfacePreferencesView : BasePreferencesView, ISettingPage
    {
        /// <summary>
        /// Model column from which Save reads the enum value of the active combo row.
        /// </summary>
        private const int COMBOBOX_COLUMN_VALUE = 1;
        /// <summary>
        /// Each combo is paired with the ListStore that Save reads its value from; the tray combo
        /// goes with storeTrayiconVisibility and the taskbar combo with storeTaskbarVisibility.
        /// </summary>
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbTrayiconVisibility;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeTrayiconVisibility;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbTaskbarVisibility;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeTaskbarVisibility;

        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkMinimizeOnClose;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkAlwaysRestoreWhenOpeningExternal;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkTrayiconIncludeSessions;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkTrayiconIncludeOpenedSessions;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkTrayiconIncludeAdhocRDP;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkTrayiconIncludeRestore;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkTrayiconIncludeMaximize;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkTrayiconIncludeDataSources;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkTrayiconIncludeVaults;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkTrayiconIncludeQuickConnect;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkTrayiconIncludeExternalTools;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkTrayiconIncludeMostRecentlyUsed;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkTrayiconIncludePlayList;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkShowOnlyFavoriteInTrayIcon;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkShowCredentialInTrayicon;

        public TaskbarUserInterfacePreferencesView()
            : this(BuilderHelper.CreateBuilder(@"/opt/daldevel/RDM/Linux/RemoteDesktopManager/Core/Client/Views/Preferences/UserInterfacePreferences/TaskbarUserInterfacePreferencesView.cs"))
        {
        }

        /// <summary>
        /// Autoconnect fills the builder fields and must run before any of them is touched below.
        /// </summary>
        TaskbarUserInterfacePreferencesView(Gtk.Builder builder) : base(builder.GetRawOwnedObject("TaskbarUserInterfacePreferencesView"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            Name = "taskbar";
            Title = UIResources.butTrayiconTaskbar;

            // Both combos list the same enum; only the option each one is matched against differs.
            EnumHelper.PopulateLocalized<Daldevel.RemoteDesktopManager.UIElementVisibility>(cbTaskbarVisibility,
                value => value == OptionManager.Options.TaskbarVisibility);
            EnumHelper.PopulateLocalized<Daldevel.RemoteDesktopManager.UIElementVisibility>(cbTrayiconVisibility,
                value => value == OptionManager.Options.TrayiconVisibility);

            // Each checkbox starts from its stored option, so saving with no changes writes the
            // same values back.
            chkMinimizeOnClose.Active = OptionManager.Options.MinimizeOnClose;
            chkShowOnlyFavoriteInTrayIcon.Active = OptionManager.Options.ShowOnlyFavoriteInTrayIcon;
            chkShowCredentialInTrayicon.Active = OptionManager.Options.ShowCredentialInTrayIcon;
            chkTrayiconIncludeAdhocRDP.Active = OptionManager.Options.TrayiconIncludeAdhocRDP;
            chkTrayiconIncludeMaximize.Active = OptionManager.Options.TrayiconIncludeMaximize;
            chkTrayiconIncludeOpenedSessions.Active = OptionManager.Options.TrayiconIncludeOpenedSessions;
            chkTrayiconIncludeRestore.Active = OptionManager.Options.TrayiconIncludeRestore;
            chkTrayiconIncludeSessions.Active = OptionManager.Options.TrayiconIncludeSessions;
            chkTrayiconIncludeDataSources.Active = OptionManager.Options.TrayiconIncludeDataSources;
            chkTrayiconIncludeVaults.Active = OptionManager.Options.TrayiconIncludeVaults;
            chkTrayiconIncludeQuickConnect.Active = OptionManager.Options.TrayiconIncludeQuickConnect;
            chkTrayiconIncludeExternalTools.Active = OptionManager.Options.TrayiconIncludeExternalTools;
            // The checkbox name MostRecentlyUsed maps to the option TrayiconIncludeMRU.
            chkTrayiconIncludeMostRecentlyUsed.Active = OptionManager.Options.TrayiconIncludeMRU;
            chkTrayiconIncludePlayList.Active = OptionManager.Options.TrayiconIncludePlayList;
            chkAlwaysRestoreWhenOpeningExternal.Active = OptionManager.Options.AlwaysRestoreWhenOpeningExternal;
        }

 
        public bool Save()
        {
            // With no active row the stored visibility is left unchanged, instead of being reset.
            if (cbTaskbarVisibility.GetActiveIter(out Gtk.TreeIter current))
            {
                OptionManager.Options.TaskbarVisibility = (Daldevel.RemoteDesktopManager.UIElementVisibility)storeTaskbarVisibility.GetValue(current, COMBOBOX_COLUMN_VALUE);
            }
            // A separate iter variable keeps the tray read independent of the taskbar read above.
            if (cbTrayiconVisibility.GetActiveIter(out Gtk.TreeIter currentTray))
            {
                OptionManager.Options.TrayiconVisibility = (Daldevel.RemoteDesktopManager.UIElementVisibility)storeTrayiconVisibility.GetValue(currentTray, COMBOBOX_COLUMN_VALUE);
            }

            // Checkbox values are copied without checks; for example, an unchecked
            // chkTrayiconIncludeVaults stores false.
            OptionManager.Options.ShowOnlyFavoriteInTrayIcon = chkShowOnlyFavoriteInTrayIcon.Active;
            OptionManager.Options.ShowCredentialInTrayIcon = chkShowCredentialInTrayicon.Active;
            OptionManager.Options.TrayiconIncludeAdhocRDP = chkTrayiconIncludeAdhocRDP.Active;
            OptionManager.Options.TrayiconIncludeMaximize = chkTrayiconIncludeMaximize.Active;
            OptionManager.Options.TrayiconIncludeOpenedSessions = chkTrayiconIncludeOpenedSessions.Active;
            OptionManager.Options.TrayiconIncludeRestore = chkTrayiconIncludeRestore.Active;
            OptionManager.Options.TrayiconIncludeSessions = chkTrayiconIncludeSessions.Active;
            OptionManager.Options.TrayiconIncludeDataSources = chkTrayiconIncludeDataSources.Active;
            OptionManager.Options.TrayiconIncludeVaults = chkTrayiconIncludeVaults.Active;
            OptionManager.Options.TrayiconIncludeQuickConnect = chkTrayiconIncludeQuickConnect.Active;
            OptionManager.Options.TrayiconIncludeExternalTools = chkTrayiconIncludeExternalTools.Active;
            OptionManager.Options.TrayiconIncludeMRU = chkTrayiconIncludeMostRecentlyUsed.Active;
            OptionManager.Options.TrayiconIncludePlayList = chkTrayiconIncludePlayList.Active;
            OptionManager.Options.AlwaysRestoreWhenOpeningExternal = chkAlwaysRestoreWhenOpeningExternal.Active;

            // MinimizeOnClose is written here, after the tray options and just before the refresh.
            OptionManager.Options.MinimizeOnClose = chkMinimizeOnClose.Active;
            // Runs after every option is assigned, so anything it reads from OptionManager.Options
            // already holds the new values.
            TrayiconManager.RefreshIndicator();

            return true;
        }

    }
}
