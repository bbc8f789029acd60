namespace Client.Helpers
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;

    /// <summary>
    /// Loads the GTK layout of a class. Each class has one layout, embedded under the name of its
    /// source file with the extension ".glade". Layouts hold resource keys as their texts;
    /// <see cref="Translate"/> puts the texts of the current language in their place.
    /// </summary>
    public static class BuilderHelper
    {
        static BuilderHelper()
        {
            // Registers the GtkSharpValue type, which list-store columns of the layouts use for
            // enums and objects. It must be known before a layout is parsed.
            _ = (GLib.GType)typeof(object);
        }

        /// <summary>
        /// Creates a builder over the layout named after the caller's file. Only the file name
        /// counts, so a path from another machine finds the same layout.
        /// </summary>
        public static Builder CreateBuilder([CallerFilePath] string path = "")
        {
            return new Builder(typeof(BuilderHelper).Assembly, Path.GetFileNameWithoutExtension(path) + ".glade", null);
        }

        /// <summary>
        /// The path of the caller's source file.
        /// </summary>
        public static string GetFilePath([CallerFilePath] string path = "") => path;

        /// <summary>
        /// Replaces every text of the widget and of the widgets it holds (labels, button labels,
        /// titles, tooltips, placeholders, column titles) that is a key of the string resources
        /// with the key's text. Other texts stay as they are. It works on the native widgets and
        /// makes no managed wrappers for the ones it walks, so a class may still wrap a widget of
        /// its layout in a type of its own afterwards (GTK allows one wrapper an object).
        /// </summary>
        public static void Translate(this Widget widget)
        {
            if (widget != null)
            {
                TranslateNative(widget.Handle, IntPtr.Zero);
            }
        }

        private static void TranslateNative(IntPtr widget, IntPtr data)
        {
            foreach (var (getType, property) in TextProperties)
            {
                if (g_type_check_instance_is_a(widget, getType()))
                {
                    TranslateProperty(widget, property);
                }
            }

            TranslateProperty(widget, "tooltip-text");
            if (g_type_check_instance_is_a(widget, gtk_tree_view_get_type()))
            {
                var columns = gtk_tree_view_get_columns(widget);
                for (var item = columns; item != IntPtr.Zero; item = Marshal.ReadIntPtr(item, IntPtr.Size))
                {
                    TranslateProperty(Marshal.ReadIntPtr(item), "title");
                }

                g_list_free(columns);
            }

            // Forall also reaches the inner widgets: a dialog's button area, a frame's or a
            // notebook page's label.
            if (g_type_check_instance_is_a(widget, gtk_container_get_type()))
            {
                gtk_container_forall(widget, ForallCallback, IntPtr.Zero);
            }
        }

        private static void TranslateProperty(IntPtr instance, string property)
        {
            var value = new GLib.Value(GLib.GType.String);
            g_object_get_property(instance, property, ref value);
            var text = value.Val as string;
            value.Dispose();
            var translated = TranslateText(text);
            if (translated != text)
            {
                var newValue = new GLib.Value(translated);
                g_object_set_property(instance, property, ref newValue);
                newValue.Dispose();
            }
        }

        private delegate void ForallFunc(IntPtr widget, IntPtr data);

        private delegate IntPtr GetTypeFunc();

        private static readonly ForallFunc ForallCallback = TranslateNative;

        private static readonly (GetTypeFunc GetType, string Property)[] TextProperties =
        {
            (gtk_window_get_type, "title"),
            (gtk_label_get_type, "label"),
            (gtk_button_get_type, "label"),
            (gtk_frame_get_type, "label"),
            (gtk_expander_get_type, "label"),
            (gtk_entry_get_type, "placeholder-text"),
        };

        [DllImport("libgobject-2.0.so.0")]
        private static extern bool g_type_check_instance_is_a(IntPtr instance, IntPtr type);

        [DllImport("libgobject-2.0.so.0")]
        private static extern void g_object_get_property(IntPtr instance, string property, ref GLib.Value value);

        [DllImport("libgobject-2.0.so.0")]
        private static extern void g_object_set_property(IntPtr instance, string property, ref GLib.Value value);

        [DllImport("libglib-2.0.so.0")]
        private static extern void g_list_free(IntPtr list);

        [DllImport("libgtk-3.so.0")]
        private static extern void gtk_container_forall(IntPtr container, ForallFunc callback, IntPtr data);

        [DllImport("libgtk-3.so.0")]
        private static extern IntPtr gtk_tree_view_get_columns(IntPtr treeView);

        [DllImport("libgtk-3.so.0")]
        private static extern IntPtr gtk_button_get_type();

        [DllImport("libgtk-3.so.0")]
        private static extern IntPtr gtk_container_get_type();

        [DllImport("libgtk-3.so.0")]
        private static extern IntPtr gtk_entry_get_type();

        [DllImport("libgtk-3.so.0")]
        private static extern IntPtr gtk_expander_get_type();

        [DllImport("libgtk-3.so.0")]
        private static extern IntPtr gtk_frame_get_type();

        [DllImport("libgtk-3.so.0")]
        private static extern IntPtr gtk_label_get_type();

        [DllImport("libgtk-3.so.0")]
        private static extern IntPtr gtk_tree_view_get_type();

        [DllImport("libgtk-3.so.0")]
        private static extern IntPtr gtk_window_get_type();

        /// <summary>
        /// The text of a resource key in the UI language; any other text is returned as it is.
        /// </summary>
        private static string TranslateText(string text)
        {
            return string.IsNullOrEmpty(text) ? text : LocalizationManager.Source.GetTranslationWithNull(text, LocalizationManager.UICulture) ?? text;
        }
    }
}
