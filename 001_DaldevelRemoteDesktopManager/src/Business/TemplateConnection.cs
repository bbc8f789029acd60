using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of an entry used as a template: where it is listed, where it is offered, and
    /// what the entries made from it must fill.
    /// </summary>
    [Serializable]
    public class TemplateConnection
    {
        public string Description { get; set; } = string.Empty;

        public string Folder { get; set; } = string.Empty;

        public bool KeepTemplateHostOnQuickConnect { get; set; }

        public bool KeepTemplateNameOnUse { get; set; }

        public MandatoryPropertyEntity[] MandatoryProperties { get; set; } = new MandatoryPropertyEntity[0];

        public TemplatePortSource PortSource { get; set; }

        public bool UseInAdd { get; set; } = true;

        public bool UseInHostEntry { get; set; }

        public bool UseInQuickConnect { get; set; }

        public bool UseInSessionTool { get; set; }
    }
}
