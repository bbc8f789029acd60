using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A field a template requires the entries made from it to fill; with a
    /// <see cref="Pattern"/> the value must also match that regular expression.
    /// </summary>
    [Serializable]
    public class MandatoryPropertyEntity
    {
        public MandatoryProperty Property { get; set; }

        public string Pattern { get; set; }
    }
}
