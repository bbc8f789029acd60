namespace Client.Interfaces
{
    /// <summary>
    /// A page that follows the changes other pages of its window make.
    /// </summary>
    public interface IOptionChangeAware
    {
        void OptionChanged(string optionName, object option);
    }
}
