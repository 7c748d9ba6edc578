namespace CalsaFen.Adapters
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    /// <summary>Provides methods to convert an image to another.</summary>
    internal static class BitmapTransparency
    {
        /// <summary>
        /// Opaque magenta, which ToMagentaMask puts wherever TRANSPARENT_COLOR appears.
        /// </summary>
        private static readonly System.Drawing.Color BACKGROUND_COLOR = System.Drawing.Color.FromArgb(255, 0, 255);
        /// <summary>
        /// The three-argument FromArgb gives full alpha, so this key is opaque RGB (0, 254, 0).
        /// Pixels must match it exactly to be replaced or made transparent.
        /// </summary>
        private static readonly System.Drawing.Color TRANSPARENT_COLOR = System.Drawing.Color.FromArgb(0, 254, 0);

        /// <summary>Returns an image built from the original one. The original pixels which have the same color
        /// as a color passed in parameters are set to white, the others to black.</summary>
        /// <param name="original">Original image to convert.</param>
        /// <param name="color">Color to compare with each original pixel.</param>
        internal static Bitmap ToBlackAndWhiteMask(Bitmap original, System.Drawing.Color color)
        {
            Bitmap result = null;
            Bitmap img = null;
            System.Drawing.Color pixel;
            int width = 0;
            int height = 0;
            int x = 0;
            int y = 0;

            width = original.Width;
            height = original.Height;

            try
            {
                // Define img as a 24 bit image
                img = new Bitmap(width, height, PixelFormat.Format24bppRgb);

                // GetPixel and SetPixel are called once per pixel, so cost grows with width *
                // height.
                for (x = 0; x < width; x++)
                {
                    for (y = 0; y < height; y++)
                    {
                        pixel = original.GetPixel(x, y);
                        // The channels are compared one by one because Color equality also
                        // compares known-color names, so Color.White would not equal a white pixel
                        // read back. Alpha is included, so a translucent pixel never matches an
                        // opaque color.
                        if (pixel.R == color.R && pixel.G == color.G && pixel.B == color.B && pixel.A == color.A)
                        {
                            img.SetPixel(x, y, System.Drawing.Color.White);
                        }
                        else
                        {
                            img.SetPixel(x, y, System.Drawing.Color.Black);
                        }
                    }
                }

                // Ownership passes to the caller here. Clearing img means the finally block
                // disposes the bitmap only if an exception happened earlier.
                result = img;
                img = null;
            }
            finally
            {
                if (img != null)
                {
                    // This will be disposed when the calling method releases references, hence this 'if' statement
                    img.Dispose();
                }
            }

            return result;
        }

        /// <summary>Replaces the transparent color with the magenta color.</summary>
        /// <param name="original">Original image to convert.</param>
        internal static Bitmap ToMagentaMask(Bitmap original)
        {
            Bitmap result = null;

            if (original != null)
            {
                // A null image gives null. The result is 24 bpp, so any alpha in the original is
                // lost.
                result = RemapColors(original, TRANSPARENT_COLOR, BACKGROUND_COLOR);
            }

            return result;
        }

        /// <summary>Copies the image into a 32 bit ARGB bitmap and, if the primary screen uses 24 or 32 bits
        /// per pixel, makes the transparent color transparent.</summary>
        /// <param name="original">Original image to convert.</param>
        internal static Bitmap ToTransparent(Bitmap original)
        {
            Bitmap result = null;
            Bitmap img = null;
            Graphics g = null;
            int bitsPerPixel = 0;

            try
            {
                // Create a bitmap
                img = new Bitmap(original.Width, original.Height, PixelFormat.Format32bppArgb);

                // Copy original.Bitmap in this bitmap
                g = Graphics.FromImage(img);
                using (g)
                {
                    g.DrawImage(original, 0, 0);
                }

                // Set the transparency in this bitmap
                bitsPerPixel = Screen.PrimaryScreen.BitsPerPixel;
                // At any other screen depth, the image comes back opaque with the green key still
                // visible.
                switch (bitsPerPixel)
                {
                    case 24:
                    case 32:
                        // Every pixel equal to the key gets alpha 0 in the 32 bpp copy.
                        img.MakeTransparent(TRANSPARENT_COLOR);
                        break;
                }

                result = img;
                img = null;
            }
            finally
            {
                if (img != null)
                {
                    // This will be disposed when the calling method releases references, hence this 'if' statement
                    img.Dispose();
                }
            }

            return result;
        }

        /// <summary>Returns the original image.</summary>
        /// <param name="original">Original image.</param>
        internal static Bitmap EnsureBitmap(Bitmap original)
        {
            Bitmap result = null;

            if (original != null)
            {
                // This is the same instance, not a copy, so disposing the result also disposes the
                // original.
                result = original;
            }

            return result;
        }

        /// <summary>Replace an element by another in an image.</summary>
        /// <param name="source">Image to build.</param>
        /// <param name="replaceColor">Color to find.</param>
        /// <param name="replacementColor">Color to use instead of sColor.</param>
        /// <return>a bitmap built from <code>Source</code>.</return>
        internal static Bitmap RemapColors(Bitmap source, System.Drawing.Color replaceColor, System.Drawing.Color replacementColor)
        {
            Graphics g = null;
            ColorMap cm = null;
            ColorMap[] rgCM = new ColorMap[1];
            ImageAttributes ia = null;
            Rectangle rt;
            Bitmap img = null;
            Bitmap result;
            int width = 0;
            int height = 0;

            width = source.Width;
            height = source.Height;

            try
            {
                // The canvas has no alpha channel, so transparency in the source is flattened.
                img = new Bitmap(width, height, PixelFormat.Format24bppRgb);

                // Create a new ColorMap and associate OldColor and NewColor
                cm = new ColorMap();
                cm.OldColor = replaceColor;
                cm.NewColor = replacementColor;
                rgCM[0] = cm;

                // Create an attribute list which is to be used when the Source Image is
                // rendered. We specify that the Drawing System set the attributes of the
                // image before rendering it.
                ia = new ImageAttributes();
                using (ia)
                {
                    // ColorAdjustType.Bitmap limits the remap to bitmap drawing. Only exact ARGB
                    // matches of OldColor are replaced.
                    ia.SetRemapTable(rgCM, ColorAdjustType.Bitmap);

                    // Create a new rectangle
                    rt = new Rectangle(0, 0, width - 0, height - 0);

                    // Get an image which will be used as a canvas on which the new drawing will be built
                    g = Graphics.FromImage(img);
                    using (g)
                    {
                        // Configuration: take Source image, resize it (size doesn't change), set ia and make transparent
                        g.DrawImage(source, rt, 0, 0, width, height, GraphicsUnit.Pixel, ia);
                    }
                }

                result = img;
                img = null;
            }
            finally
            {
                if (img != null)
                {
                    // This will be disposed when the calling method releases references, hence this 'if' statement
                    img.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Callers paint areas with this color so ToTransparent or ToMagentaMask can find them
        /// later.
        /// </summary>
        internal static System.Drawing.Color TransparentColor
        {
            get { return TRANSPARENT_COLOR; }
        }
    }
}
