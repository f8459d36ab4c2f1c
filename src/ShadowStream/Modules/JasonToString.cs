using System;
using System.Drawing;
using System.IO;

namespace ShadowStream.Modules
{
    public class JasonToString
    {

        /// <summary>
        /// GDI+ keeps using the source stream, and here it is disposed at return, so the bitmap may
        /// fail when drawn or saved later.
        /// </summary>
        public Bitmap Base64StringToBitmap(string base64String)
        {
            byte[] imageBytes = Convert.FromBase64String(base64String);
            using (var ms = new MemoryStream(imageBytes))
            {
                return new Bitmap(ms);
            }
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
