/*
 * Adds image names for document and credential types to SvgNames, each value repeating its
 * identifier; no name here may also be declared in another part of the class.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Image names of the document and credential types.
    /// </summary>
    public static partial class SvgNames
    {
        public const string Bitwarden = "Bitwarden";

        public const string ConnectionString = "ConnectionString";

        public const string Image = "Image";

        public const string OneNote = "OneNote";

        public const string Pdf = "Pdf";

        public const string PowerPoint = "PowerPoint";

        public const string Visio = "Visio";

        public const string Word = "Word";
    }
}
