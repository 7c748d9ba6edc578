using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalsaFen.Adapters;
using CalsaFen.ObjectModel;
using OperatingSystemDependencies;
using OperatingSystemDependencies.Interfaces;
using StandInVs;
using Xunit;

namespace CalsaFen.Tests
{
    /// <summary>
    /// Rules of the Visual Studio host's adapters that run without a host.
    /// </summary>
    public class VsHostRuleTests
    {
        /// <summary>
        /// Returns a new 2x1 bitmap with pixel (0,0) set to first and (1,0) set to second; the
        /// caller must dispose it.
        /// </summary>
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
            // Pixels are compared with ToArgb because Color equality also compares whether a
            // colour is named, so Color.White would not equal the same value read back from a
            // bitmap.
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
            // Expected result: the pixel holding TransparentColor comes back as magenta (255, 0,
            // 255), and the blue pixel comes back unchanged.
            using (Bitmap image = TwoPixels(BitmapTransparency.TransparentColor, Color.Blue))
            using (Bitmap remapped = BitmapTransparency.ToMagentaMask(image))
            {
                Assert.Equal(Color.FromArgb(255, 0, 255).ToArgb(), remapped.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), remapped.GetPixel(1, 0).ToArgb());
            }
        }

        /// <summary>
        /// Each double answers only its name, position, parent and a fresh component object, with a
        /// fixed 20x10 size, so the sort depends on Left and Top alone.
        /// </summary>
        private static ComponentItem Control(string name, int left, int top, ComponentItem parent)
        {
            return InterfaceDouble<ComponentItem>.Create(("GetComponentName", args => name), ("Left", args => left), ("Top", args => top),
                ("Width", args => 20), ("Height", args => 10), ("Parent", args => parent), ("Component", args => new object()));
        }

        [Fact]
        public void Controls_are_ordered_by_rows_then_from_the_reading_side()
        {
            // The form double is the shared parent and only needs a Component.
            ComponentItem form = InterfaceDouble<ComponentItem>.Create(("Component", args => new object()));
            ComponentItem topRight = Control("topRight", 100, 0, form);
            ComponentItem topLeft = Control("topLeft", 0, 0, form);
            ComponentItem below = Control("below", 50, 30, form);
            // The list starts in neither expected order, so each sort must really reorder it.
            List<ComponentItem> controls = new List<ComponentItem> { below, topRight, topLeft };

            // Left to right: topLeft (left 0) and topRight (left 100) share top 0 and so form the
            // first row, ordered by ascending left. below (top 30) comes last even though its left
            // of 50 lies between them.
            controls.Sort(new ControlOrderComparer(null, RightToLeft.No));
            Assert.Equal(new[] { "topLeft", "topRight", "below" }, controls.Select(c => c.GetComponentName()));

            // Right to left only reverses the order within a row, which puts topRight first; rows
            // still run from top to bottom.
            controls.Sort(new ControlOrderComparer(null, RightToLeft.Yes));
            Assert.Equal(new[] { "topRight", "topLeft", "below" }, controls.Select(c => c.GetComponentName()));
        }

        [Fact]
        public void File_checks_answer_for_real_files_and_report_missing_and_read_only_ones()
        {
            // A fresh GUID folder keeps runs from sharing files.
            string folder = Path.Combine(Path.GetTempPath(), "CalsaFenTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "Locked.txt");
            File.WriteAllText(file, "text");
            // The read-only attribute is what the writable check must warn about.
            File.SetAttributes(file, FileAttributes.ReadOnly);
            string log = Path.Combine(Path.GetTempPath(), "CalsaFen8.log");
            IOperatingSystem operatingSystem = Factory.CreateRealOperatingSystem();
            PackageHost host = new PackageHost(new AddInController(operatingSystem, null, false), operatingSystem, new StandInDte(folder).Com, new StandInAddIn("CalsaFen8VS").Com);
            // Test error mode makes the host write its reports to the log read below instead of
            // showing them.
            host.ErrorMode = ErrorMode2.Test;
            try
            {
                Assert.True(FileValidation.ValidateFileExists(host, file, LookupOptions2.DisplayErrorMessage));
                Assert.True(FileValidation.ValidateFolderExists(host, folder, LookupOptions2.Silent));
                // An empty folder path throws instead of returning false.
                Assert.Throws<InvalidOperationException>(() => FileValidation.ValidateFolderExists(host, "", LookupOptions2.Silent));

                // A missing file returns false, and its name appears in the log.
                Assert.False(FileValidation.ValidateFileExists(host, Path.Combine(folder, "Missing.txt"), LookupOptions2.DisplayErrorMessage));
                Assert.Contains("Missing.txt", File.ReadAllText(log));

                // With AccessMode.Warn a read-only file still passes, but a warning containing "is
                // read-only" is logged.
                Assert.True(FileValidation.ValidateWritableFile(host, file, LookupOptions2.Silent, AccessMode.Warn));
                Assert.Contains("is read-only", File.ReadAllText(log));
            }
            finally
            {
                // The read-only attribute is cleared first, because Directory.Delete cannot remove
                // a read-only file.
                File.SetAttributes(file, FileAttributes.Normal);
                Directory.Delete(folder, true);
            }
        }
    }
}
