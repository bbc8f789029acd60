namespace Daldevel.Drawing
{
    /// <summary>
    /// A picture of the program, by its size; the pictures this program lacks are blank.
    /// </summary>
    public class Image
    {
        public Image(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }

        public int Height { get; }

        public int Width { get; }
    }
}
