using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A security group of a data source: the entries placed in it share the rights given to it.
    /// </summary>
    [Serializable]
    public class GroupInfoEntity
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public override string ToString() => this.Name;

        [System.Xml.Serialization.XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public Daldevel.Drawing.Image SmallImage => Managers.ImageResources.GetSvgImage("SecurityGroup", Managers.ImagePaletteType.Color);
    }
}
