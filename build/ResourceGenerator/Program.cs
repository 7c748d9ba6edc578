using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CalsaFen.Build
{
    /// <summary>
    /// Reads the designer code of forms and writes, for each, the .resources file that its ComponentResourceManager
    /// loads: each image list stream holds as many blank images as the code names keys for, at the size the key
    /// names give (the art of the add-in is not part of the sources); each image resource is a blank image.
    /// Arguments: the output folder, then the form source files.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] arguments)
        {
            string outputFolder = arguments[0];
            Directory.CreateDirectory(outputFolder);

            for (int index = 1; index < arguments.Length; index++)
            {
                string source = File.ReadAllText(arguments[index]);
                Match form = Regex.Match(source, @"namespace\s+([\w.]+)[\s\S]*?class\s+(\w+)\s*:");
                string resourceName = form.Groups[1].Value + "." + form.Groups[2].Value + ".resources";

                using (ResourceWriter writer = new ResourceWriter(Path.Combine(outputFolder, resourceName)))
                {
                    foreach (Match stream in Regex.Matches(source, @"this\.(\w+)\.ImageStream\s*=.*?GetObject\(""([^""]+)""\)"))
                    {
                        writer.AddResource(stream.Groups[2].Value, CreateStream(source, stream.Groups[1].Value));
                    }
                    foreach (Match image in Regex.Matches(source, @"\(System\.Drawing\.Image\)resources\.GetObject\(""([^""]+)""\)"))
                    {
                        writer.AddResource(image.Groups[1].Value, new Bitmap(32, 32, PixelFormat.Format32bppArgb));
                    }
                }
            }

            return 0;
        }

        private static ImageListStreamer CreateStream(string source, string listName)
        {
            MatchCollection keys = Regex.Matches(source, @"this\." + listName + @"\.Images\.SetKeyName\(\d+,\s*""([^""]*)""\)");
            Size size = new Size(16, 16);

            foreach (Match key in keys)
            {
                Match dimensions = Regex.Match(key.Groups[1].Value, @"(\d+)x(\d+)");
                if (dimensions.Success)
                {
                    size = new Size(int.Parse(dimensions.Groups[1].Value), int.Parse(dimensions.Groups[2].Value));
                    break;
                }
            }

            Image[] images = new Image[keys.Count];
            ImageList list = new ImageList();
            list.ColorDepth = ColorDepth.Depth32Bit;
            list.ImageSize = size;
            for (int index = 0; index < images.Length; index++)
            {
                images[index] = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
                list.Images.Add(images[index]);
            }

            ImageListStreamer stream = list.ImageStream;
            SetMonoField(stream, "image_size", size);
            SetMonoField(stream, "images", images);
            SetMonoField(stream, "imageCollection", null);
            SetMonoField(stream, "back_color", Color.Transparent);
            return stream;
        }

        /// <summary>
        /// Mono's ImageListStreamer serializes only what it has read itself: give it the images and their size.
        /// </summary>
        private static void SetMonoField(ImageListStreamer stream, string name, object value)
        {
            FieldInfo field = typeof(ImageListStreamer).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            if (field != null)
            {
                field.SetValue(stream, value);
            }
        }
    }
}
