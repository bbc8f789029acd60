using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What every type of entry tells about itself: its name, its kind (TypeValue, an enum value of
    /// its family) and sub-kind, its image, search keywords and where its program is installed.
    /// </summary>
    public abstract class BaseConnectionTypeDescriptor : IConnectionTypeDescriptor
    {
        private Daldevel.Drawing.Image defaultSmallImage;

        protected BaseConnectionTypeDescriptor(string name, object typeValue, string subType, string description, string svgName)
        {
            this.Name = name;
            this.TypeValue = typeValue;
            this.SubType = subType;
            this.Description = description;
            this.SvgName = svgName;
        }

        /// <summary>
        /// The image of the type in lists, drawn from its SVG.
        /// </summary>
        public Daldevel.Drawing.Image DefaultSmallImage => this.defaultSmallImage ??= ImageResources.GetSvgImage(this.SvgName, this.ImagePaletteType);

        public string Description { get; }

        public virtual ImagePaletteType ImagePaletteType => ImagePaletteType.Color;

        public List<InstallationPathInfo> InstallationPathInfoList { get; } = new List<InstallationPathInfo>();

        public bool IsDeprecated { get; protected set; }

        /// <summary>
        /// A type offered first, for everyday use.
        /// </summary>
        public bool IsGeneral { get; protected set; }

        /// <summary>
        /// Extra upper-case words the type is found by when searching.
        /// </summary>
        public virtual string[] Keywords => new string[0];

        public string Name { get; }

        /// <summary>
        /// The name of the type that does not change with the language.
        /// </summary>
        public virtual string NameID => this.GetType().Name.Replace("ConnectionTypeDescriptor", string.Empty).Replace("TypeDescriptor", string.Empty);

        public string SubType { get; protected set; }

        public string SvgName { get; }

        /// <summary>
        /// The kind and sub-kind as one key, e.g. "DataEntry.Bank" or "Document.Html".
        /// </summary>
        public virtual string TypeID => this.TypeValue + (string.IsNullOrEmpty(this.SubType) ? string.Empty : "." + this.SubType);

        public object TypeValue { get; protected set; }

        public virtual bool IsOfType(object connectionType, string connectionSubType)
            => Equals(this.TypeValue, connectionType) && StringUtils.AreCaseInsensitiveEquals(StringUtils.NullToEmpty(this.SubType), StringUtils.NullToEmpty(connectionSubType));

        public virtual string TypeName(Connection connection) => this.Name;

        public override string ToString() => this.Name;
    }
}
