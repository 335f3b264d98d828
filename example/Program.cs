using System.Drawing;
using System.Drawing.Imaging;

namespace Example
{
    static class Program
    {
        // Example.exe INPUT OUTPUT.png: whitens the black borders of INPUT and saves it as PNG.
        static void Main(string[] args)
        {
            using (var control = new BlackEdgeToWhite.BlackEdgeToWhite())
            using (var bmp = new Bitmap(args[0]))
            {
                control.纠边黑边补白(bmp).Save(args[1], ImageFormat.Png);
            }
        }
    }
}
