using System.Drawing;
using System.Drawing.Text;

namespace ShadowStream.Modules.GrafikModules
{
    /// <summary>
    /// Draws a profile picture from a name: its first letter in white on a colour taken from the
    /// name, so the same name always gives the same picture. An empty name gives "?".
    /// </summary>
    public class GenerateImage
    {
        private const int size = 120;

        public Bitmap Generate(string name)
        {
            name = (name ?? "").Trim();
            int hash = 0;
            foreach (char c in name)
                hash = hash * 31 + c;

            var bitmap = new Bitmap(size, size);
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, size / 2, FontStyle.Bold, GraphicsUnit.Pixel))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                graphics.Clear(Color.FromArgb(60 + (hash & 0x7F), 60 + ((hash >> 7) & 0x7F), 60 + ((hash >> 14) & 0x7F)));
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                string letter = name.Length > 0 ? name.Substring(0, 1).ToUpper() : "?";
                graphics.DrawString(letter, font, Brushes.White, new RectangleF(0, 0, size, size), format);
            }

            return bitmap;
        }
    }
}
