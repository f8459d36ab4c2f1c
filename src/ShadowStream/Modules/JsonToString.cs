using System;
using System.Drawing;
using System.IO;

namespace ShadowStream.Modules
{
    public class JsonToString
    {

        /// <summary>
        /// GDI+ keeps using the source stream, so the stream is left open to the bitmap.
        /// </summary>
        public Bitmap Base64StringToBitmap(string base64String)
        {
            byte[] imageBytes = Convert.FromBase64String(base64String);
            return new Bitmap(new MemoryStream(imageBytes));
        }

        /// <summary>
        /// Always PNG, so the image survives the round trip without loss.
        /// </summary>
        public string BitmapToBase64String(Bitmap bitmap)
        {
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                byte[] imageBytes = ms.ToArray();
                return Convert.ToBase64String(imageBytes);
            }
        }
    }
}
