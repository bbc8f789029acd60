using System;
using System.IO;

namespace Daldevel.Drawing
{
    /// <summary>
    /// An image kept as the bytes of its file (SVG, PNG...); it becomes a GTK pixbuf when shown.
    /// </summary>
    public class Image
    {
        private Gdk.Pixbuf pixbuf;

        public Image(byte[] data)
        {
            this.Data = data ?? Array.Empty<byte>();
        }

        public byte[] Data { get; }

        public static Image FromStream(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return new Image(memory.ToArray());
            }
        }

        public static implicit operator Gdk.Pixbuf(Image image) => image?.ToPixbuf();

        public static explicit operator Image(Gdk.Pixbuf pixbuf)
            => pixbuf == null ? null : new Image(pixbuf.SaveToBuffer("png")) { pixbuf = pixbuf };

        /// <summary>
        /// The image as a GTK pixbuf, read once from the bytes.
        /// </summary>
        public Gdk.Pixbuf ToPixbuf()
        {
            if (this.pixbuf == null)
            {
                using (var loader = new Gdk.PixbufLoader())
                {
                    loader.Write(this.Data);
                    loader.Close();
                    this.pixbuf = loader.Pixbuf;
                }
            }

            return this.pixbuf;
        }
    }
}
