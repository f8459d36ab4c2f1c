using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;

namespace ShadowStream.Modules
{
    public class BitmapConversions
    {
        /// <summary>
        /// Goes through PNG in memory. OnLoad decodes right away, so the stream can be disposed on
        /// return.
        /// </summary>
        public static BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            using var memory = new MemoryStream();
            bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
            memory.Position = 0;

            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = memory;
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.EndInit();
            bitmapImage.Freeze(); // Für Thread-Sicherheit

            return bitmapImage;
        }

        /// <summary>
        /// Re-encodes as PNG. GDI+ Bitmap needs its stream to stay open for the bitmap's lifetime,
        /// so the stream is left to the bitmap.
        /// </summary>
        public static Bitmap BitmapImageToBitmap(BitmapImage bitmapImage)
        {
            var outStream = new MemoryStream();
            BitmapEncoder enc = new PngBitmapEncoder();
            enc.Frames.Add(BitmapFrame.Create(bitmapImage));
            enc.Save(outStream);
            outStream.Seek(0, SeekOrigin.Begin);
            return new Bitmap(outStream);
        }

        public BitmapConversions() { }
    }
}
