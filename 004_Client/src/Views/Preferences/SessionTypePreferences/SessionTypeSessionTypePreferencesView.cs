/*
 * Backs the preferences page that chooses the default action for credential, group and data
 * entries and how duplicated entries are named. The constructor fills the four combo boxes and two
 * text entries from OptionManager.Options, then shows either the suffix controls or the start-at
 * format controls, depending on the selected duplicate method. OnMethodChanged repeats that
 * visibility step. Save first checks the start-at format, and only then writes all six values back
 * to the options.
 */
using Client.Enums;
using Client.Helpers;
using Client.Interfaces;
using Client.Managers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System.Text.RegularExpressions;


namespace Client.Views.Preferences.SessionTypePreferences
{
    public class SessionTypeSessionTypePreferencesView : BasePreferencesView, ISettingPage
    {
        /// <summary>
        /// Model column from which the four getters below read the enum value of the active row.
        /// </summary>
        private const int COMBOBOX_COLUMN_VALUE = 1;

        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbCredentialEntryAction;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeCredentialEntryAction;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbGroupEntryAction;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeGroupEntryAction;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbDataEntryAction;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeDataEntryAction;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbDuplicateEntrySuffixMethod;
        [Gtk.Builder.Object] private readonly Gtk.Label lblSuffix;
        [Gtk.Builder.Object] private readonly Gtk.Label lblStartAtNumberFormat;
        [Gtk.Builder.Object] private readonly Gtk.Entry txtDuplicateEntrySuffix;
        [Gtk.Builder.Object] private readonly Gtk.Entry txtStartAtFormat;

        public SessionTypeSessionTypePreferencesView()
            : this(BuilderHelper.CreateBuilder(@"/opt/daldevel/RDM/Linux/RemoteDesktopManager/Core/Client/Views/Preferences/SessionTypePreferences/SessionTypeSessionTypePreferencesView.cs"))
        {

        }
        /// <summary>
        /// Autoconnect fills the readonly builder fields and must run first. LoadSettings must come
        /// before SetControlStates, because visibility is computed from the method combo's active
        /// row.
        /// </summary>
        SessionTypeSessionTypePreferencesView(Gtk.Builder builder) : base(builder.GetRawOwnedObject(@"MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            Name = "sessionType";
            Title = UIResources.butTypes;

            LoadSettings();
            SetControlStates();
        }


        private DataEntryAction DataEntryAction
        {
            get
            {
                // With no active row this falls back to EditSessionWithDialog, not to the enum
                // default that the two getters below use.
                return cbDataEntryAction.GetActiveIter(out Gtk.TreeIter current) ? (DataEntryAction)storeDataEntryAction.GetValue(current, COMBOBOX_COLUMN_VALUE) : DataEntryAction.EditSessionWithDialog;
            }
        }

        private CredentialEntryAction CredentialEntryAction
        {
            get
            {
                return cbCredentialEntryAction.GetActiveIter(out Gtk.TreeIter current) ? (CredentialEntryAction)storeCredentialEntryAction.GetValue(current, COMBOBOX_COLUMN_VALUE) : default(CredentialEntryAction);
            }
        }

        private GroupEntryAction GroupEntryAction
        {
            get
            {
                return cbGroupEntryAction.GetActiveIter(out Gtk.TreeIter current) ? (GroupEntryAction)storeGroupEntryAction.GetValue(current, COMBOBOX_COLUMN_VALUE) : default(GroupEntryAction);
            }
        }

        private DuplicateEntrySuffixMethod CurrentDuplicationEntrySuffixMethod
        {
            get
            {
                // Reads through the combo's own Model, not a bound store field. No active row
                // counts as Suffix, so IsValid passes and the suffix controls are shown.
                return cbDuplicateEntrySuffixMethod.GetActiveIter(out Gtk.TreeIter current) ? (DuplicateEntrySuffixMethod)cbDuplicateEntrySuffixMethod.Model.GetValue(current, COMBOBOX_COLUMN_VALUE) : DuplicateEntrySuffixMethod.Suffix;
            }
        }



        public bool Save()
        {
            // A failed check returns false before any option is assigned, so a rejected save
            // leaves every option unchanged.
            if (!IsValid()) return false;

            OptionManager.Options.DefaultCredentialEntryAction = CredentialEntryAction;
            OptionManager.Options.DefaultGroupEntryAction = GroupEntryAction;
            OptionManager.Options.DefaultDataEntryAction = DataEntryAction;
            OptionManager.Options.DuplicateEntrySuffixMethod = CurrentDuplicationEntrySuffixMethod;
            OptionManager.Options.DuplicateEntrySuffix = txtDuplicateEntrySuffix.Text;
            OptionManager.Options.DuplicateEntryStartAtFormat = txtStartAtFormat.Text;

            return true;
        }

        private bool IsValid()
        {
            // In Suffix mode the start-at format text is not checked, and the suffix text is never
            // checked at all, so an empty suffix is accepted.
            if (CurrentDuplicationEntrySuffixMethod == DuplicateEntrySuffixMethod.Suffix) return true;

            // Any other method needs a digit run in the format, so "Copy (1)" passes while "Copy"
            // or an empty string shows the error and blocks the save.
            if (!ValidateSuffix(txtStartAtFormat.Text))
            {
                UIManager.ShowErrorMessage(MsgResources.DuplicateStartAtNumberFormatIsNotValid);
                return false;
            }

            return true;
        }

        private void LoadSettings()
        {
            // Each predicate marks the row whose value equals the stored option, so the combo
            // opens on the saved choice.
            EnumHelper.PopulateLocalized<CredentialEntryAction>(cbCredentialEntryAction, value => value == OptionManager.Options.DefaultCredentialEntryAction, new[] { default(CredentialEntryAction) });
            EnumHelper.PopulateLocalized<GroupEntryAction>(cbGroupEntryAction, value => value == OptionManager.Options.DefaultGroupEntryAction, new[] { default(GroupEntryAction) });
            EnumHelper.PopulateLocalized<DataEntryAction>(cbDataEntryAction, (value) => value == OptionManager.Options.DefaultDataEntryAction);
            EnumHelper.PopulateLocalized<DuplicateEntrySuffixMethod>(cbDuplicateEntrySuffixMethod, value => value == OptionManager.Options.DuplicateEntrySuffixMethod);

            txtDuplicateEntrySuffix.Text = OptionManager.Options.DuplicateEntrySuffix;
            txtStartAtFormat.Text = OptionManager.Options.DuplicateEntryStartAtFormat;
        }

        private void SetControlStates()
        {
            // Exactly one text entry and its label are visible at a time.
            bool isSuffix = CurrentDuplicationEntrySuffixMethod == DuplicateEntrySuffixMethod.Suffix;
            txtDuplicateEntrySuffix.Visible = isSuffix;
            lblSuffix.Visible = isSuffix;

            txtStartAtFormat.Visible = !isSuffix;
            lblStartAtNumberFormat.Visible = !isSuffix;
        }

        /// <summary>
        /// Called with the start-at format text. It returns true when the text holds at least one
        /// run of digits. RightToLeft only picks the last run, for example "01" in "v2 01", and
        /// does not change whether a match exists.
        /// </summary>
        private bool ValidateSuffix(string suffix)
        {
            if (string.IsNullOrEmpty(suffix)) return false;

            var match = Regex.Match(suffix, @"\d+", RegexOptions.RightToLeft);
            return !string.IsNullOrEmpty(match.Value);
        }

        /// <summary>
        /// Re-evaluates visibility when the duplicate method selection changes.
        /// </summary>
        private void OnMethodChanged(object sender, System.EventArgs args)
        {
            SetControlStates();
        }
    }
}
