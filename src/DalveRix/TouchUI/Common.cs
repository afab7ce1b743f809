using System;
using System.Drawing;
using DalveRix.Properties;

namespace DalveRix.TouchUI
{
    /// <summary>
    /// What all pages share: the screen factor, the page area, the off-screen bitmaps that the top
    /// page paints into, and the fonts, brushes and pens they draw with.
    /// </summary>
    public class Common
    {
        public static readonly Common Instance = new Common();

        /// <summary>
        /// 1 at 96 dpi, 2 at 192 dpi.
        /// </summary>
        public int ScreenFactor { get; set; }

        public Rectangle ClientRectangle { get; set; }

        /// <summary>
        /// The device has a touch screen, so the pages draw their header.
        /// </summary>
        public bool TouchDevice { get; set; }

        public Bitmap PaintBitmap { get; private set; }
        public Graphics PaintGraphics { get; private set; }
        public Bitmap PaintCopyBitmap { get; private set; }
        public Graphics PaintCopyGraphics { get; private set; }

        public Font Font { get; private set; }
        public Font SubFont { get; private set; }
        public Brush FontBrush { get; private set; }
        public Brush HighBrush { get; private set; }
        public Brush HighTextBrush { get; private set; }
        public Brush GrayBrush { get; private set; }
        public Brush BackBrush { get; private set; }
        public Pen Pen { get; private set; }
        public Pen Pen2 { get; private set; }
        public Pen HighTextPen2 { get; private set; }

        private Common()
        {
            ScreenFactor = 1;
            TouchDevice = true;
            Font = new Font("Tahoma", 9F, FontStyle.Bold);
            SubFont = new Font("Tahoma", 8F, FontStyle.Regular);
            FontBrush = new SolidBrush(SystemColors.WindowText);
            HighBrush = new SolidBrush(SystemColors.Highlight);
            HighTextBrush = new SolidBrush(SystemColors.HighlightText);
            GrayBrush = new SolidBrush(SystemColors.GrayText);
            BackBrush = new SolidBrush(SystemColors.Control);
            Pen = new Pen(SystemColors.ControlDark);
            Pen2 = new Pen(SystemColors.GrayText, 2);
            HighTextPen2 = new Pen(SystemColors.HighlightText, 2);
        }

        /// <summary>
        /// Sets up the screen factor and the screen-sized bitmaps for a screen of that dpi.
        /// </summary>
        public void Init(float dpi, Rectangle screen)
        {
            ScreenFactor = Math.Max(1, (int)(dpi / 96));
            PaintBitmap = new Bitmap(screen.Width, screen.Height);
            PaintGraphics = Graphics.FromImage(PaintBitmap);
            PaintCopyBitmap = new Bitmap(screen.Width, screen.Height);
            PaintCopyGraphics = Graphics.FromImage(PaintCopyBitmap);
        }

        /// <summary>
        /// The text on one line, cut to fit factor times the page width.
        /// </summary>
        public string FormatText(string text, double factor)
        {
            return TruncateOneLine(PaintGraphics, text.Replace("\r", "").Replace('\n', ' '), Font, (int)(ClientRectangle.Width * factor));
        }

        /// <summary>
        /// The text that fits width on one line, ended with "..." where it must be cut.
        /// </summary>
        public string TruncateOneLine(Graphics g, string text, Font font, int width)
        {
            if (g.MeasureString(text, font).Width <= width)
                return text;
            for (int i = text.Length - 1; i > 0; i--)
            {
                string cut = text.Substring(0, i) + "...";
                if (g.MeasureString(cut, font).Width <= width)
                    return cut;
            }
            return "...";
        }

        public Bitmap LoadBitmap(Bitmap image, int width, int height)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.DrawImage(image, new Rectangle(0, 0, width, height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
            }
            return bitmap;
        }

        public Bitmap LoadBitmap(string name, int width, int height)
        {
            return LoadBitmap(Resources.GetBitmap(name), width, height);
        }

        /// <summary>
        /// A swipe of more than 50 px across: to the right is Back, to the left Forword.
        /// </summary>
        public MoveDirction CheckDirection(Point start, Point stop)
        {
            if (Math.Abs(stop.X - start.X) <= 50)
                return MoveDirction.None;
            return stop.X > start.X ? MoveDirction.Back : MoveDirction.Forword;
        }
    }
}
