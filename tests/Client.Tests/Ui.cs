namespace Client.Tests
{
    using System;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Reaches into windows the way a user would: their widgets by field name, and answers to
    /// dialogs that block in Run.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// The widget a window keeps in a private field.
        /// </summary>
        public static T Field<T>(object owner, string name)
            => (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        /// <summary>
        /// The button with this label inside the widget.
        /// </summary>
        public static global::Gtk.Button Button(global::Gtk.Widget widget, string label)
        {
            if (widget is global::Gtk.Button button && button.Label == label)
            {
                return button;
            }

            global::Gtk.Button found = null;
            (widget as global::Gtk.Container)?.Forall(child => found ??= Button(child, label));
            return found;
        }

        /// <summary>
        /// Runs the action on the first shown toplevel of type T, as soon as the GTK loop finds
        /// one; for dialogs that block in Run.
        /// </summary>
        public static void WhenShown<T>(Action<T> action) where T : global::Gtk.Window
        {
            GLib.Timeout.Add(50, () =>
            {
                var window = global::Gtk.Window.ListToplevels().OfType<T>().FirstOrDefault(w => w.Visible);
                if (window == null)
                {
                    return true;
                }

                action(window);
                return false;
            });
        }
    }
}
