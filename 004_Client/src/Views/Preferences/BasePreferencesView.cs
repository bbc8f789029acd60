namespace Client.Views.Preferences
{
    using System;

    /// <summary>
    /// Base of the preferences pages, made from the root widget of a page's layout. The
    /// preferences window lists each page under its <see cref="Title"/>.
    /// </summary>
    public class BasePreferencesView : Gtk.Container
    {
        protected BasePreferencesView(IntPtr raw) : base(raw)
        {
        }

        /// <summary>
        /// The page's name in the preferences window's side bar.
        /// </summary>
        public string Title { get; protected set; }
    }
}
