/*
 * Declares the option values the rest of the program reads and sets, which Option implements and
 * Kernel.OptionService.Options hands out. Each member is a read-write property except
 * IsDebugLevel; the log level itself is not part of the interface, so callers test it through that
 * method instead. Adding a property here means adding it to Option too, with a DefaultValue
 * attribute matching its starting value so the options file keeps writing only changed values.
 */
namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The options of the program, set by the user in the preferences and kept in the options
    /// file.
    /// </summary>
    public interface IOption
    {
        DefaultBoolean AllowMultipleConnectionPerSession { get; set; }

        bool AlwaysRestoreWhenOpeningExternal { get; set; }

        bool AutoFocusDashboard { get; set; }

        bool AutoFocusItemOnTabSelect { get; set; }

        bool AutoFocusTabOnItemSelect { get; set; }

        /// <summary>
        /// Option starts it empty, not null, as it does CurrentLanguage.
        /// </summary>
        string CheckForUpdateVersionToSkip { get; set; }

        CredentialCopyOptionMode CredentialCopyOption { get; set; }

        string CurrentLanguage { get; set; }

        CredentialEntryAction DefaultCredentialEntryAction { get; set; }

        DataEntryAction DefaultDataEntryAction { get; set; }

        GroupEntryAction DefaultGroupEntryAction { get; set; }

        /// <summary>
        /// The account name second-factor apps show for this program; empty for the program's
        /// name.
        /// </summary>
        string GoogleAuthenticatorAccountNameOverride { get; set; }

        bool DisableDragAndDrop { get; set; }

        bool DisableLicensesWarnings { get; set; }

        /// <summary>
        /// Option starts it as an empty list rather than null.
        /// </summary>
        System.Collections.Generic.List<string> HiddenDashboardWarnings { get; set; }

        bool DisableMultiThreadLoading { get; set; }

        string DuplicateEntryStartAtFormat { get; set; }

        string DuplicateEntrySuffix { get; set; }

        /// <summary>
        /// Option starts it at DuplicateEntrySuffixMethod.Suffix.
        /// </summary>
        DuplicateEntrySuffixMethod DuplicateEntrySuffixMethod { get; set; }

        JumpDisplayClue JumpDisplayClue { get; set; }

        LinuxUITheme LinuxTheme { get; set; }

        bool MinimizeOnClose { get; set; }

        /// <summary>
        /// Option starts it at 10.
        /// </summary>
        int MRUMaxItem { get; set; }

        bool SaveViewPasswordMaskPasswordState { get; set; }

        bool SearchForSimilarCredentialsOnEmptyPrivateVaultSearchResult { get; set; }

        bool ShareUsageData { get; set; }

        ShortcutOverlayMode ShortcutOverlayMode { get; set; }

        bool ShowCredentialInTrayIcon { get; set; }

        bool ShowFavoriteInConnectionList { get; set; }

        bool ShowOnlyFavoriteInTrayIcon { get; set; }

        UIElementVisibility TaskbarVisibility { get; set; }

        /// <summary>
        /// Of the tray icon switches, Option turns on DataSources, Maximize, MRU, OpenedSessions,
        /// Restore and Sessions; the rest start off.
        /// </summary>
        bool TrayiconIncludeAdhocRDP { get; set; }

        bool TrayiconIncludeDataSources { get; set; }

        bool TrayiconIncludeExternalTools { get; set; }

        bool TrayiconIncludeMaximize { get; set; }

        bool TrayiconIncludeMRU { get; set; }

        bool TrayiconIncludeOpenedSessions { get; set; }

        bool TrayiconIncludePlayList { get; set; }

        bool TrayiconIncludeQuickConnect { get; set; }

        bool TrayiconIncludeRestore { get; set; }

        bool TrayiconIncludeSessions { get; set; }

        bool TrayiconIncludeVaults { get; set; }

        UIElementVisibility TrayiconVisibility { get; set; }

        bool UseClassicDashboardOverview { get; set; }

        /// <summary>
        /// Option starts it at 30, through both an initializer and its DefaultValue.
        /// </summary>
        int NotificationExpiringDays { get; set; }

        /// <summary>
        /// True when the log is written at this level or a more detailed one.
        /// </summary>
        bool IsDebugLevel(DebugLevel level);
    }
}
