using System;
using System.Drawing;
using Xunit;

namespace BlackEdgeToWhite.Tests
{
    public class BlackEdgeToWhiteTests
    {
        private static readonly Color Light = Color.FromArgb(200, 200, 200);

        // The control as a host program creates it.
        private readonly BlackEdgeToWhite control = new BlackEdgeToWhite();

        // A w x h image, black where dark(x, y) holds and light grey elsewhere.
        private static Bitmap Image(int w, int h, Func<int, int, bool> dark)
        {
            Bitmap bmp = new Bitmap(w, h);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    bmp.SetPixel(x, y, dark(x, y) ? Color.Black : Light);
                }
            }
            return bmp;
        }

        private static void AssertEveryPixel(Bitmap bmp, Func<int, int, Color> expected)
        {
            for (int y = 0; y < bmp.Height; y++)
            {
                for (int x = 0; x < bmp.Width; x++)
                {
                    Assert.Equal((x, y, expected(x, y).ToArgb()), (x, y, bmp.GetPixel(x, y).ToArgb()));
                }
            }
        }

        [Fact]
        public void BlackFrameAndItsMarginTurnWhiteAndTheInteriorKeepsItsColour()
        {
            // Frame: 4 rows at the top, 3 columns at the left, 6 rows at the bottom, 5 columns at the right.
            Bitmap bmp = Image(40, 30, (x, y) => y < 4 || x < 3 || y >= 24 || x >= 35);

            Assert.Same(bmp, control.纠边黑边补白(bmp));

            // The margin: 2 more rows or columns at the top and left, 3 more at the bottom and right.
            AssertEveryPixel(bmp, (x, y) => y < 6 || x < 5 || y >= 21 || x >= 32 ? Color.White : Light);
        }

        [Fact]
        public void FullyBlackImageTurnsFullyWhite()
        {
            Bitmap bmp = Image(8, 8, (x, y) => true);

            control.纠边黑边补白(bmp);

            AssertEveryPixel(bmp, (x, y) => Color.White);
        }

        [Fact]
        public void ImageTooSmallForTheScanComesBackUnchanged()
        {
            Bitmap bmp = Image(3, 3, (x, y) => true);

            control.纠边黑边补白(bmp);

            AssertEveryPixel(bmp, (x, y) => Color.Black);
        }
    }
}
