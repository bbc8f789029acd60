namespace Client.Interfaces
{
    /// <summary>
    /// A page of a settings window; Save writes its widgets back and returns false to stop the
    /// window from closing.
    /// </summary>
    public interface ISettingPage
    {
        bool Save();
    }
}
