namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Which variables the variable picker offers.
    /// </summary>
    public class SelectVariableParameter
    {
        public SelectVariableParameter(bool includeEntry)
        {
            this.IncludeEntry = includeEntry;
        }

        /// <summary>
        /// The variables that stand for a field of the entry being edited, such as $HOST$.
        /// </summary>
        public bool IncludeEntry { get; }

        /// <summary>
        /// The variables of the program, such as $USERNAME$.
        /// </summary>
        public bool IncludeGlobal { get; set; }

        /// <summary>
        /// The variables of the environment, written %NAME%.
        /// </summary>
        public bool IncludeEnvironment { get; set; }
    }
}
