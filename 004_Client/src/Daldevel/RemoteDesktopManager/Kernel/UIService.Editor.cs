namespace Daldevel.RemoteDesktopManager.Kernel
{
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The prompts of the entry editor, of templates and of session tools.
    /// </summary>
    public static partial class UIService
    {
        /// <summary>
        /// Lets the user pick one of the templates; null when the user cancels. The first is
        /// preselected.
        /// </summary>
        public static Connection SelectTemplate(Connection[] templates)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new Dialog(UIResources.gbTemplate, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                var combo = new ComboBoxText { BorderWidth = 12 };
                foreach (var template in templates)
                {
                    combo.AppendText(template.NameFull);
                }

                combo.Active = 0;
                dialog.ContentArea.PackStart(combo, true, true, 0);
                dialog.ShowAll();
                var selected = (ResponseType)dialog.Run() == ResponseType.Ok && combo.Active >= 0 ? templates[combo.Active] : null;
                dialog.Dispose();
                return selected;
            });
        }

        /// <summary>
        /// Lets the user pick one of the session tools; null when the user cancels. The first is
        /// preselected.
        /// </summary>
        public static Connection SelectSessionTool(Connection[] tools)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new Dialog(BusinessResources.ConnectionType_SessionTool, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                var combo = new ComboBoxText { BorderWidth = 12 };
                foreach (var tool in tools)
                {
                    combo.AppendText(tool.NameFull);
                }

                combo.Active = 0;
                dialog.ContentArea.PackStart(combo, true, true, 0);
                dialog.ShowAll();
                var selected = (ResponseType)dialog.Run() == ResponseType.Ok && combo.Active >= 0 ? tools[combo.Active] : null;
                dialog.Dispose();
                return selected;
            });
        }
    }
}
