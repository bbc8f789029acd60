namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// What the entry editor is open for.
    /// </summary>
    public enum ConnectionEditMode
    {
        Normal,
        ViewMode,
        Multiple,
        NewFromTemplate,
        Template,
        EditTemplate,
        DefaultSettings,
        DefinitionOnly,
        Local,
    }
}
