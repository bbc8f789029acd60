/*
 * Holds the option values that XmlSerializer reads from and writes to the options file under an
 * Options root. The serializer builds the object with the parameterless constructor and then sets
 * only the elements found in the file, so an option missing from an older file keeps the
 * constructor's starting value. On writing, a property whose value equals its DefaultValue
 * attribute is skipped; HiddenDashboardWarnings carries no such attribute, so it is written on
 * each save. IsDebugLevel is the one method and reads the DebugLevel property, which the interface
 * leaves out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The options file. As in the other option types, each value set in the constructor matches
    /// the DefaultValue attribute of its property, so only changed options are written.
    /// </summary>
    [Serializable]
    [XmlRoot("Options")]
    public class Option : IOption
    {
        /// <summary>
        /// Sets the strings, MRUMaxItem and the tray switches that start on; every bool with
        /// DefaultValue(false) needs no line here, since a bool starts false.
        /// </summary>
        public Option()
        {
            // The string options start empty, not null, to equal their DefaultValue("") so they
            // are not written until changed.
            this.CheckForUpdateVersionToSkip = string.Empty;
            this.CurrentLanguage = string.Empty;
            // A format whose {0} is filled with a number: formatting it with 2 gives " (2)".
            this.DuplicateEntryStartAtFormat = " ({0})";
            this.DuplicateEntrySuffix = " - Copy";
            this.GoogleAuthenticatorAccountNameOverride = string.Empty;
            this.MRUMaxItem = 10;
            this.TrayiconIncludeDataSources = true;
            this.TrayiconIncludeMaximize = true;
            this.TrayiconIncludeMRU = true;
            this.TrayiconIncludeOpenedSessions = true;
            this.TrayiconIncludeRestore = true;
            this.TrayiconIncludeSessions = true;
        }

        /// <summary>
        /// Enum options are not set in the constructor and start at their enum's zero value.
        /// </summary>
        [DefaultValue(DefaultBoolean.Default)]
        public DefaultBoolean AllowMultipleConnectionPerSession { get; set; }

        [DefaultValue(false)]
        public bool AlwaysRestoreWhenOpeningExternal { get; set; }

        [DefaultValue(false)]
        public bool AutoFocusDashboard { get; set; }

        [DefaultValue(false)]
        public bool AutoFocusItemOnTabSelect { get; set; }

        [DefaultValue(false)]
        public bool AutoFocusTabOnItemSelect { get; set; }

        [DefaultValue("")]
        public string CheckForUpdateVersionToSkip { get; set; }

        [DefaultValue(CredentialCopyOptionMode.CopyPassword)]
        public CredentialCopyOptionMode CredentialCopyOption { get; set; }

        [DefaultValue("")]
        public string CurrentLanguage { get; set; }

        /// <summary>
        /// The level the application log is written at.
        /// </summary>
        [DefaultValue(DebugLevel.None)]
        public DebugLevel DebugLevel { get; set; }

        [DefaultValue(CredentialEntryAction.Default)]
        public CredentialEntryAction DefaultCredentialEntryAction { get; set; }

        [DefaultValue(DataEntryAction.Show)]
        public DataEntryAction DefaultDataEntryAction { get; set; }

        [DefaultValue(GroupEntryAction.Default)]
        public GroupEntryAction DefaultGroupEntryAction { get; set; }

        [DefaultValue(false)]
        public bool DisableDragAndDrop { get; set; }

        [DefaultValue(false)]
        public bool DisableLicensesWarnings { get; set; }

        /// <summary>
        /// The dashboard warnings the user chose not to see again, by their Id.
        /// </summary>
        public List<string> HiddenDashboardWarnings { get; set; } = new List<string>();

        [DefaultValue(false)]
        public bool DisableMultiThreadLoading { get; set; }

        [DefaultValue(" ({0})")]
        public string DuplicateEntryStartAtFormat { get; set; }

        [DefaultValue(" - Copy")]
        public string DuplicateEntrySuffix { get; set; }

        [DefaultValue(DuplicateEntrySuffixMethod.Suffix)]
        public DuplicateEntrySuffixMethod DuplicateEntrySuffixMethod { get; set; }

        [DefaultValue("")]
        public string GoogleAuthenticatorAccountNameOverride { get; set; }

        /// <summary>
        /// JumpDisplayClue and LinuxUITheme list Default first with no explicit values, so Default
        /// is 0 and the starting value matches the attribute.
        /// </summary>
        [DefaultValue(JumpDisplayClue.Default)]
        public JumpDisplayClue JumpDisplayClue { get; set; }

        [DefaultValue(LinuxUITheme.Default)]
        public LinuxUITheme LinuxTheme { get; set; }

        [DefaultValue(false)]
        public bool MinimizeOnClose { get; set; }

        /// <summary>
        /// 10 here matches the constructor; change both together or the value is written on every
        /// save.
        /// </summary>
        [DefaultValue(10)]
        public int MRUMaxItem { get; set; }

        [DefaultValue(false)]
        public bool SaveViewPasswordMaskPasswordState { get; set; }

        [DefaultValue(false)]
        public bool SearchForSimilarCredentialsOnEmptyPrivateVaultSearchResult { get; set; }

        [DefaultValue(false)]
        public bool ShareUsageData { get; set; }

        [DefaultValue(ShortcutOverlayMode.Default)]
        public ShortcutOverlayMode ShortcutOverlayMode { get; set; }

        [DefaultValue(false)]
        public bool ShowCredentialInTrayIcon { get; set; }

        [DefaultValue(false)]
        public bool ShowFavoriteInConnectionList { get; set; }

        [DefaultValue(false)]
        public bool ShowOnlyFavoriteInTrayIcon { get; set; }

        [DefaultValue(UIElementVisibility.Default)]
        public UIElementVisibility TaskbarVisibility { get; set; }

        [DefaultValue(false)]
        public bool TrayiconIncludeAdhocRDP { get; set; }

        /// <summary>
        /// The six tray switches with DefaultValue(true) must stay set to true in the constructor,
        /// as they are, or a new Option would write them.
        /// </summary>
        [DefaultValue(true)]
        public bool TrayiconIncludeDataSources { get; set; }

        [DefaultValue(false)]
        public bool TrayiconIncludeExternalTools { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeMaximize { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeMRU { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeOpenedSessions { get; set; }

        [DefaultValue(false)]
        public bool TrayiconIncludePlayList { get; set; }

        [DefaultValue(false)]
        public bool TrayiconIncludeQuickConnect { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeRestore { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeSessions { get; set; }

        [DefaultValue(false)]
        public bool TrayiconIncludeVaults { get; set; }

        [DefaultValue(UIElementVisibility.Default)]
        public UIElementVisibility TrayiconVisibility { get; set; }

        [DefaultValue(false)]
        public bool UseClassicDashboardOverview { get; set; }

        /// <summary>
        /// How many days ahead of its expiration an entry counts as expiring.
        /// </summary>
        [DefaultValue(30)]
        public int NotificationExpiringDays { get; set; } = 30;

        /// <summary>
        /// None never passes: asking for None is false whatever the set level. Otherwise the test
        /// compares the enum's numeric values, so with DebugLevel equal to the asked level, or
        /// above it, the result is true.
        /// </summary>
        public bool IsDebugLevel(DebugLevel level) => level != DebugLevel.None && this.DebugLevel >= level;
    }
}
