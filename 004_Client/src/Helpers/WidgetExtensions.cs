namespace Client.Helpers
{
    using System;
    using Gtk;

    /// <summary>
    /// The few GTK calls the program makes that GtkSharp has no method for.
    /// </summary>
    public static class WidgetExtensions
    {
        /// <summary>
        /// Removes every style class added to the widget.
        /// </summary>
        public static void ClearClasses(this StyleContext styleContext)
        {
            foreach (var styleClass in styleContext.ListClasses())
            {
                styleContext.RemoveClass(styleClass);
            }
        }

        /// <summary>
        /// Runs the action on each widget of the size group.
        /// </summary>
        public static void Foreach(this SizeGroup sizeGroup, Action<Widget> action)
        {
            foreach (var widget in sizeGroup.Widgets)
            {
                action(widget);
            }
        }

        /// <summary>
        /// Removes and destroys every child of the container.
        /// </summary>
        public static void ClearWidgets(this Container container)
        {
            foreach (var child in container.Children)
            {
                container.Remove(child);
                child.Destroy();
            }
        }
    }
}
