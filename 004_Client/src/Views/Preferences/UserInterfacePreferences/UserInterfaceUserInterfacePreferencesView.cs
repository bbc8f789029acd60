/*
 * Backs the user interface preferences page for language, Linux theme and password mask state. The
 * constructor appends each language and theme to its store, selects the current ones, and records
 * the starting theme. It then calls both change handlers once, so the restart notice labels start
 * out correct. Those labels show when the selection differs from what was in effect when the page
 * opened. Save writes the language's culture name, the theme and the checkbox.
 */
using Client.Enums;
using Client.Helpers;
using Client.Interfaces;
using Client.Managers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System;


namespace Client.Views.Preferences.UserInterfacePreferences
{
    public class UserInterfaceUserInterfacePreferencesView : BasePreferencesView, ISettingPage
    {
        [Gtk.Builder.Object] private readonly Gtk.Label txtThemeChanges;
        [Gtk.Builder.Object] private readonly Gtk.Label txtLanguageChanges;

        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbLanguages;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbTheme;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkMaskThePassword;

        [Gtk.Builder.Object] private readonly Gtk.ListStore languageStore;
        [Gtk.Builder.Object] private readonly Gtk.ListStore themeStore;

        /// <summary>
        /// Set only when a theme row matches the stored theme. If none matches, it keeps the enum
        /// default.
        /// </summary>
        private LinuxUITheme initialLinuxTheme;

        public UserInterfaceUserInterfacePreferencesView()
            : this(BuilderHelper.CreateBuilder(@"/opt/daldevel/RDM/Linux/RemoteDesktopManager/Core/Client/Views/Preferences/UserInterfacePreferences/UserInterfaceUserInterfacePreferencesView.cs"))
        {
        }

        UserInterfaceUserInterfacePreferencesView(Gtk.Builder builder) : base(builder.GetRawOwnedObject("UserInterfaceUserInterfacePreferencesView"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            Name = "userInterface";
            Title = UIResources.butUserInterface;
            

            foreach (var info in LocalizationManager.LanguageInfos)
            {
                // Column 1 stores the whole LanguageInfo object, which Save and OnLanguageChange
                // read back for its CultureName.
                var currentIter = languageStore?.AppendValues(info.ToString(), info) ?? Gtk.TreeIter.Zero;
                if (info.CultureName == LocalizationManager.CurrentLanguage)
                    cbLanguages.SetActiveIter(currentIter);
            }

            // Each theme row holds the localized text and then the enum value in column 1.
            EnumHelper.EachLocalizedValue<LinuxUITheme>((value, str) =>
            {
                var currentIter = themeStore.AppendValues(str, value);

                if (value == OptionManager.Options.LinuxTheme)
                {
                    cbTheme.SetActiveIter(currentIter);
                    initialLinuxTheme = OptionManager.Options.LinuxTheme;
                }
            });

            // Must follow population, so that the handlers find an active row and set label
            // visibility for the initial selection.
            OnLanguageChange(null, null);
            OnThemeChange(null, null);
            chkMaskThePassword.Active = OptionManager.Options.SaveViewPasswordMaskPasswordState;
        }


        public bool Save()
        {
            if (cbLanguages.GetActiveIter(out Gtk.TreeIter current))
            {
                // Only the culture name is stored, not the LanguageInfo object.
                var info = (LocalizationManager.LanguageInfo)languageStore.GetValue(current, 1);
                OptionManager.Options.CurrentLanguage = info.CultureName;
            }

            if (cbTheme.GetActiveIter(out Gtk.TreeIter currentTheme))
            {
                OptionManager.Options.LinuxTheme = (LinuxUITheme)themeStore.GetValue(currentTheme, 1);
            }

            OptionManager.Options.SaveViewPasswordMaskPasswordState = chkMaskThePassword.Active;

            return true;
        }

        private void OnThemeChange(object sender, EventArgs args)
        {
            // With no active row the label keeps its previous visibility.
            if (cbTheme.GetActiveIter(out Gtk.TreeIter currentTheme))
            {
                var selectedTheme = (LinuxUITheme)themeStore.GetValue(currentTheme, 1);

                txtThemeChanges.Visible = initialLinuxTheme != selectedTheme;
            }
        }

        private void OnLanguageChange(object sender, EventArgs args)
        {
            if (cbLanguages.GetActiveIter(out Gtk.TreeIter current))
            {
                var info = (LocalizationManager.LanguageInfo)languageStore.GetValue(current, 1);
                // Compares against the culture in effect at startup, not the saved option, so the
                // notice stays visible after saving until a restart. Both sides go through culture
                // Name, so culture names that resolve to the same culture compare equal.
                txtLanguageChanges.Visible = LocalizationManager.CreateCultureInfo(info.CultureName).Name != LocalizationManager.InitialCultureInfo.Name;
            }
        }
    }
}
