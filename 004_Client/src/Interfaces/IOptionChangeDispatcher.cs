namespace Client.Interfaces
{
    /// <summary>
    /// A window that hands the change one page makes to its other pages, once they are all built.
    /// </summary>
    public interface IOptionChangeDispatcher
    {
        bool IsReady { get; set; }

        void DispatchSignal(object sender, string optionName, object option);
    }
}
