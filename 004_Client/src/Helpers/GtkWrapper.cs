namespace Client.Helpers
{
    using System;

    /// <summary>
    /// Managed wrappers of native GTK objects. GtkSharp gives each wrapper a toggle reference on
    /// its object, and GLib aborts when an object has two; so a class that wraps an object of a
    /// layout by its handle must first let go of the plain wrapper made earlier, e.g. while the
    /// layout's texts were translated.
    /// </summary>
    internal static class GtkWrapper
    {
        /// <summary>
        /// Drops the wrapper the object has, if any, and gives back the handle for a new one. The
        /// caller holds a reference of its own (an owned handle), so the object stays alive.
        /// </summary>
        internal static IntPtr Adopt(IntPtr raw)
        {
            GLib.Object.TryGetObject(raw)?.Dispose();
            return raw;
        }
    }
}
