using System.Drawing;
using CalsaFen.Adapters;
using Xunit;

namespace CalsaFen.Tests
{
    /// <summary>
    /// Rules of the Visual Studio host's adapters that run without a host.
    /// </summary>
    public class VsHostRuleTests
    {
        private static Bitmap TwoPixels(Color first, Color second)
        {
            Bitmap bitmap = new Bitmap(2, 1);
            bitmap.SetPixel(0, 0, first);
            bitmap.SetPixel(1, 0, second);
            return bitmap;
        }

        [Fact]
        public void A_button_mask_is_white_where_the_image_has_the_masked_colour_and_black_elsewhere()
        {
            using (Bitmap image = TwoPixels(Color.FromArgb(255, 0, 255), Color.Blue))
            using (Bitmap mask = BitmapTransparency.ToBlackAndWhiteMask(image, Color.FromArgb(255, 0, 255)))
            {
                Assert.Equal(Color.White.ToArgb(), mask.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), mask.GetPixel(1, 0).ToArgb());
            }
        }

        [Fact]
        public void The_transparent_colour_is_remapped_to_magenta_and_other_colours_are_kept()
        {
            using (Bitmap image = TwoPixels(BitmapTransparency.TransparentColor, Color.Blue))
            using (Bitmap remapped = BitmapTransparency.ToMagentaMask(image))
            {
                Assert.Equal(Color.FromArgb(255, 0, 255).ToArgb(), remapped.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), remapped.GetPixel(1, 0).ToArgb());
            }
        }
    }
}
