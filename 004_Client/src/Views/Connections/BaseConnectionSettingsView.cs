/*
 * Gives the connection settings pages a shared base. Each page wraps a GTK container created by a
 * builder, exposes its edit mode and flags to subclasses, and must implement Save. SetViewOnly
 * walks the page's widget tree so that a page shown in view mode can be read but not changed.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Client.Interfaces;
using Client.Views.Controls;
using Gtk;
using Widget = Gtk.Widget;

namespace Client.Views.Connections
{
    public abstract class BaseConnectionSettingsView : Gtk.Container, ISettingPage
    {
        protected ConnectionEditMode ConnectionEditMode { get; set; }
        
        protected bool IsNew { get; set; }
        
        protected bool IsViewMode => ConnectionEditMode == ConnectionEditMode.ViewMode;
        
        protected virtual bool UseHostRepository { get; set; }
        
        protected virtual bool UseCredentialRepository { get; set; }
        
        /// <summary>
        /// True for the three modes that edit a template or the default settings rather than a
        /// concrete entry.
        /// </summary>
        protected bool IsTemplateOrDefaultSettingsMode => ConnectionEditMode == ConnectionEditMode.NewFromTemplate || ConnectionEditMode == ConnectionEditMode.DefaultSettings || ConnectionEditMode == ConnectionEditMode.EditTemplate;

        protected BaseConnectionSettingsView(IntPtr handle) : base(handle) { }
        
        public abstract bool Save();

        public virtual void SetViewOnly() => SetWidgetViewOnly(this);

        /// <summary>
        /// Recurses only through the listed layout containers. Entries and text views become
        /// non-editable. Every other widget, including any container type not listed, is made
        /// insensitive as a whole. Widgets deriving from Entry, such as SpinButton, take the Entry
        /// case.
        /// </summary>
        private void SetWidgetViewOnly(Widget containerWidget)
        {
            if (!(containerWidget is Container container))
            {
                return;
            }

            foreach (Widget subWidget in container.Children)
            {
                // The password visibility button is skipped before the switch, so it is neither
                // disabled nor descended into.
                if (subWidget is PasswordVisibilityButton)
                {
                    continue;
                }

                switch (subWidget)
                {
                    case ScrolledWindow _:
                    case Grid _:
                    case Box _:
                    case Frame _:
                    case Viewport _:
                    case Notebook _:
                    case Stack _:
                    case Alignment _:
                        SetWidgetViewOnly(subWidget);
                        break;

                    case TextView textView:
                        textView.Editable = false;
                        break;

                    case Entry entry:
                        entry.IsEditable = false;
                        break;

                    default:
                        subWidget.Sensitive = false;
                        break;
                }
            }
        }
    }
}
