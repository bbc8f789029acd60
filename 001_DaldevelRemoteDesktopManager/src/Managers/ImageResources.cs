using System.IO;
using System.Reflection;
using System.Text;
using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The program's images by name (see <see cref="SvgNames"/>): SVG text kept as resources
    /// "Daldevel.RemoteDesktopManager.Resources.Svg.NAME.svg". An image with no art is a blank
    /// placeholder of the same size.
    /// </summary>
    public static partial class ImageResources
    {
        /// <summary>
        /// These sizes shape only the placeholder. A found SVG is returned as stored.
        /// </summary>
        private const int LargeSize = 32;
        private const int SmallSize = 16;

        /// <summary>
        /// The dashboard and data-source large images share one SVG.
        /// </summary>
        public static Image DashboardDPSLarge => GetSvgLargeImage(SvgNames.DPS, ImagePaletteType.Color);

        public static Image DataSourceDPSLarge => GetSvgLargeImage(SvgNames.DPS, ImagePaletteType.Color);

        public static Image DataSourceDPSSmall => GetSvgImage(SvgNames.DPS, ImagePaletteType.Color);

        public static Image SessionEdgeLarge => GetSvgLargeImage(SvgNames.Edge, ImagePaletteType.Color);

        public static Image SessionEdgeSmall => GetSvgImage(SvgNames.Edge, ImagePaletteType.Color);

        public static Image SessionFirefoxLarge => GetSvgLargeImage(SvgNames.Firefox, ImagePaletteType.Color);

        public static Image SessionFirefoxSmall => GetSvgImage(SvgNames.Firefox, ImagePaletteType.Color);

        public static Image SessionGoogleChromeLarge => GetSvgLargeImage(SvgNames.GoogleChrome, ImagePaletteType.Color);

        public static Image SessionGoogleChromeSmall => GetSvgImage(SvgNames.GoogleChrome, ImagePaletteType.Color);

        public static Image SessionIELarge => GetSvgLargeImage(SvgNames.IE, ImagePaletteType.Color);

        public static Image SessionIESmall => GetSvgImage(SvgNames.IE, ImagePaletteType.Color);

        public static Image SessionOperaLarge => GetSvgLargeImage(SvgNames.Opera, ImagePaletteType.Color);

        public static Image SessionOperaSmall => GetSvgImage(SvgNames.Opera, ImagePaletteType.Color);

        public static Image SessionSafariLarge => GetSvgLargeImage(SvgNames.Safari, ImagePaletteType.Color);

        public static Image SessionSafariSmall => GetSvgImage(SvgNames.Safari, ImagePaletteType.Color);

        public static Image SessionWebBrowserLarge => GetSvgLargeImage(SvgNames.Web, ImagePaletteType.Color);

        public static Image SessionWebBrowserSmall => GetSvgImage(SvgNames.Web, ImagePaletteType.Color);

        /// <summary>
        /// The image at list size (16 pixels).
        /// </summary>
        public static Image GetSvgImage(string svgName, ImagePaletteType paletteType)
            => new Image(Encoding.UTF8.GetBytes(GetSvg(svgName, SmallSize)));

        /// <summary>
        /// The image at large size (32 pixels).
        /// </summary>
        public static Image GetSvgLargeImage(string svgName, ImagePaletteType paletteType, string color = null)
            => new Image(Encoding.UTF8.GetBytes(GetSvg(svgName, LargeSize)));

        /// <summary>
        /// The SVG text of the image, as HTML pages embed it.
        /// </summary>
        public static string GetSvgRaw(string svgName) => GetSvg(svgName, SmallSize);

        public static string GetSvgRaw(string svgName, ImagePaletteType paletteType) => GetSvg(svgName, SmallSize);

        public static string GetSvgRaw(string svgName, string color) => GetSvg(svgName, SmallSize);

        private static string GetSvg(string svgName, int size)
        {
            // Resource names are case-sensitive and include the namespace. A renamed file no
            // longer matches and falls back to the placeholder.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream($"Daldevel.RemoteDesktopManager.Resources.Svg.{svgName}.svg"))
            {
                // Null means there is no such resource; it is not treated as an error.
                if (stream != null)
                {
                    using (var reader = new StreamReader(stream))
                    {
                        // StreamReader reads UTF-8 by default and follows a byte-order mark if
                        // there is one.
                        return reader.ReadToEnd();
                    }
                }
            }

            // An empty SVG of the requested size, so callers still get an image of the expected
            // dimensions. Size 16 gives width and height 16 and viewBox "0 0 16 16".
            return $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{size}\" height=\"{size}\" viewBox=\"0 0 {size} {size}\"/>";
        }
    }
}
