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
        /// Counts the GTK calls of the tests; a window awaited before the last call began is no
        /// longer awaited.
        /// </summary>
        public static int Generation;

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
        /// The text fields inside the widget, in the order they stand.
        /// </summary>
        public static global::Gtk.Entry[] Entries(global::Gtk.Widget widget)
        {
            if (widget is global::Gtk.Entry entry)
            {
                return new[] { entry };
            }

            var entries = new System.Collections.Generic.List<global::Gtk.Entry>();
            (widget as global::Gtk.Container)?.Forall(child => entries.AddRange(Entries(child)));
            return entries.ToArray();
        }

        /// <summary>
        /// Runs the action on the first shown toplevel of type T, as soon as the GTK loop finds
        /// one; for dialogs that block in Run. Only windows that were not shown yet count, and it
        /// stops looking at the next GTK call of a test or after ten seconds, so a window that
        /// never came cannot be answered in a later test. Call it on the GTK thread.
        /// </summary>
        public static void WhenShown<T>(Action<T> action, Func<T, bool> other = null) where T : global::Gtk.Window
        {
            var until = DateTime.Now.AddSeconds(10);
            var generation = Generation;
            var before = global::Gtk.Window.ListToplevels().Where(w => w.Visible).Select(w => w.Handle).ToHashSet();
            GLib.Timeout.Add(50, () =>
            {
                if (DateTime.Now > until || generation != Generation)
                {
                    return false;
                }

                var window = global::Gtk.Window.ListToplevels().OfType<T>().FirstOrDefault(w => w.Visible && !before.Contains(w.Handle) && (other == null || other(w)));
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
