namespace Daldevel.Drawing
{
    /// <summary>
    /// A colour given by its red, green, blue and alpha parts (0 to 255 each).
    /// </summary>
    public class Color
    {
        private Color(byte a, byte r, byte g, byte b)
        {
            this.A = a;
            this.R = r;
            this.G = g;
            this.B = b;
        }

        public byte A { get; }

        public byte B { get; }

        public byte G { get; }

        public byte R { get; }

        /// <summary>
        /// An opaque colour.
        /// </summary>
        public static Color FromArgb(int r, int g, int b) => FromArgb(255, r, g, b);

        public static Color FromArgb(int a, int r, int g, int b) => new Color((byte)a, (byte)r, (byte)g, (byte)b);

        public static explicit operator Color(System.Drawing.Color color) => FromArgb(color.A, color.R, color.G, color.B);

        /// <summary>
        /// The colour as HTML writes it, e.g. "#1F85EB".
        /// </summary>
        public string ToHtml() => $"#{this.R:X2}{this.G:X2}{this.B:X2}";
    }
}
