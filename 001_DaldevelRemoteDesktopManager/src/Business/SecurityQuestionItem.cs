using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A security question a web site asks, and the answer the user gave it.
    /// </summary>
    [Serializable]
    public class SecurityQuestionItem
    {
        public string Answer { get; set; }

        public string Question { get; set; }
    }
}
