namespace Client.Helpers
{
    using System.IO;
    using System.Runtime.CompilerServices;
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
        /// with the key's text. Other texts stay as they are.
        /// </summary>
        public static void Translate(this Widget widget)
        {
            if (widget == null)
            {
                return;
            }

            switch (widget)
            {
                case Window window when window.Title != null:
                    window.Title = TranslateText(window.Title);
                    break;
                case Label label:
                    label.LabelProp = TranslateText(label.LabelProp);
                    break;
                case Button button when button.Label != null:
                    button.Label = TranslateText(button.Label);
                    break;
                case Frame frame when frame.Label != null:
                    frame.Label = TranslateText(frame.Label);
                    break;
                case Expander expander when expander.Label != null:
                    expander.Label = TranslateText(expander.Label);
                    break;
                case Entry entry when entry.PlaceholderText != null:
                    entry.PlaceholderText = TranslateText(entry.PlaceholderText);
                    break;
                case TreeView treeView:
                    foreach (var column in treeView.Columns)
                    {
                        column.Title = TranslateText(column.Title);
                    }

                    break;
            }

            if (widget.TooltipText != null)
            {
                widget.TooltipText = TranslateText(widget.TooltipText);
            }

            // Forall also reaches the inner widgets: a dialog's button area, a frame's or a
            // notebook page's label.
            (widget as Container)?.Forall(Translate);
        }

        /// <summary>
        /// The text of a resource key in the UI language; any other text is returned as it is.
        /// </summary>
        private static string TranslateText(string text)
        {
            return string.IsNullOrEmpty(text) ? text : LocalizationManager.Source.GetTranslationWithNull(text, LocalizationManager.UICulture) ?? text;
        }
    }
}
