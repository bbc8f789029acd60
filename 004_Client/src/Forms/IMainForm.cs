namespace Daldevel.RemoteDesktopManager.Forms
{
    using Daldevel.RemoteDesktopManager.Business;

    /// <summary>
    /// The main window as the rest of the program sees it.
    /// </summary>
    public interface IMainForm
    {
        /// <summary>
        /// The entries selected in the tree.
        /// </summary>
        IConnectionSource TreeSource { get; }

        void RefreshDashboard();

        /// <summary>
        /// Shows or enables each menu item for the current data source and selection.
        /// </summary>
        void SetControlState();

        /// <summary>
        /// Shows the current data source again; with <paramref name="reload"/>, read from it first.
        /// </summary>
        void RefreshView(bool reload);

        /// <summary>
        /// Selects the entry in the tree.
        /// </summary>
        void SelectConnection(System.Guid id);
    }
}
