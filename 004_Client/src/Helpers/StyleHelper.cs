namespace Client.Helpers
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;

    /// <summary>
    /// The program's own style classes, added to the styles of the desktop's theme.
    /// </summary>
    public static class StyleHelper
    {
        /// <summary>
        /// The strength ratings of a password, from a popular one to a perfect one.
        /// </summary>
        private const string Css = @"
.passwordPopular { color: #a40000; font-weight: bold; }
.passwordVeryWeak { color: #cc0000; }
.passwordWeak { color: #ce5c00; }
.passwordGood { color: #c4a000; }
.passwordStrong { color: #73d216; }
.passwordVeryStrong { color: #4e9a06; }
.passwordPerfect { color: #2e6b00; font-weight: bold; }
";

        /// <summary>
        /// Adds the style classes to every window of the screen, and sets the dark or light look
        /// of the theme chosen in the options (the default follows the desktop). Called once at
        /// start, after GTK is set up.
        /// </summary>
        public static void LoadStyles()
        {
            if (OptionManager.Options.LinuxTheme != LinuxUITheme.Default)
            {
                Settings.Default.ApplicationPreferDarkTheme = OptionManager.Options.LinuxTheme == LinuxUITheme.Dark;
            }

            var provider = new CssProvider();
            provider.LoadFromData(Css);
            StyleContext.AddProviderForScreen(Gdk.Screen.Default, provider, StyleProviderPriority.Application);
        }
    }
}
