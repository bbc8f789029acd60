/*
 * Backs the tree view preferences page. The constructor fills two enum combos, for shortcut
 * overlay mode and jump display clue, and sets three checkboxes from the stored options. Save
 * writes each combo back only when it has an active row, and always writes the three checkboxes.
 */
using Client.Enums;
using Client.Helpers;
using Client.Interfaces;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;


namespace Client.Views.Preferences.UserInterfacePreferences
{
    public class TreeViewUserInterfacePreferencesView : BasePreferencesView, ISettingPage
    {
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbShortcutOverlay;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeShortcutOverlay;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbJumpDisplayClue;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeJumpDisplayClue;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkAutoFocusTabOnItemSelect;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkAutoFocusItemOnTabSelect;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkDisableDragAndDrop;

        public TreeViewUserInterfacePreferencesView()
            : this(BuilderHelper.CreateBuilder(@"/opt/daldevel/RDM/Linux/RemoteDesktopManager/Core/Client/Views/Preferences/UserInterfacePreferences/TreeViewUserInterfacePreferencesView.cs"))
        {
        }

        TreeViewUserInterfacePreferencesView(Gtk.Builder builder) : base(builder.GetRawOwnedObject("TreeViewUserInterfacePreferencesView"))
        {
            // Builder fields must be filled before the combos are populated below.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            Name = "treeView";
            Title = UIResources.butTreeView;

            // The predicates pick the row matching the stored mode and clue, so each combo opens
            // on the saved value.
            EnumHelper.PopulateLocalized<ShortcutOverlayMode>(cbShortcutOverlay, value => value == OptionManager.Options.ShortcutOverlayMode);
            EnumHelper.PopulateLocalized<JumpDisplayClue>(cbJumpDisplayClue, value => value == OptionManager.Options.JumpDisplayClue);
            // AutoFocusTabOnItemSelect and AutoFocusItemOnTabSelect are separate options, one for
            // each direction of focus syncing.
            chkAutoFocusTabOnItemSelect.Active = OptionManager.Options.AutoFocusTabOnItemSelect;
            chkAutoFocusItemOnTabSelect.Active = OptionManager.Options.AutoFocusItemOnTabSelect;
            chkDisableDragAndDrop.Active = OptionManager.Options.DisableDragAndDrop;
        }


        /// <summary>
        /// Writes the two combo box selections and the three check boxes back.
        /// </summary>
        public bool Save()
        {
            // Column 1 is read directly here, unlike the other pages that name it with a constant.
            // With no active row the stored value is kept.
            if (cbShortcutOverlay.GetActiveIter(out Gtk.TreeIter overlay)) OptionManager.Options.ShortcutOverlayMode = (ShortcutOverlayMode)storeShortcutOverlay.GetValue(overlay, 1);
            if (cbJumpDisplayClue.GetActiveIter(out Gtk.TreeIter clue)) OptionManager.Options.JumpDisplayClue = (JumpDisplayClue)storeJumpDisplayClue.GetValue(clue, 1);
            OptionManager.Options.AutoFocusTabOnItemSelect = chkAutoFocusTabOnItemSelect.Active;
            OptionManager.Options.AutoFocusItemOnTabSelect = chkAutoFocusItemOnTabSelect.Active;
            OptionManager.Options.DisableDragAndDrop = chkDisableDragAndDrop.Active;
            // No validation is done, so the page never blocks saving.
            return true;
        }
    }
}
