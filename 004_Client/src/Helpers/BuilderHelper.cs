namespace Client.Helpers
{
    using System.IO;
    using System.Runtime.CompilerServices;
    using Gtk;

    /// <summary>
    /// Loads the GTK layout of a class. Each class has one layout, embedded under the name of its
    /// source file with the extension ".glade".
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
    }
}
