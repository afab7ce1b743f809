/*
 * Draws one two-line list row: an optional 40 by 40 icon at the left, a title and a smaller
 * description 50 screen-factor pixels in, each cut to one line, and a right-pointing chevron at
 * the right edge. Text and chevron switch to highlight colors while the row is Selected. Tag
 * carries an arbitrary object for callers.
 */
using System.Drawing;
using TouchUI;

namespace DalveRix.TouchUI
{
    public class DialogListItem : ScrollListItem
    {
        private Bitmap image;
        private string title;
        private string description;
        private object tag;

        public DialogListItem(int screenFactor, string _title, string _description, string _imageName)
        {
            ScreenFactor = screenFactor;
            // A null or empty name leaves image null, and Paint then skips the icon.
            if (!string.IsNullOrEmpty(_imageName))
                image = Common.Instance.LoadBitmap(_imageName, 40, 40);
            else
                image = null;
            title = _title;
            description = _description;
            tag = null;
        }

        public DialogListItem(int screenFactor, string _title, string _description, Image _image)
        {
            ScreenFactor = screenFactor;
            // The image is cloned before scaling, so LoadBitmap works on a copy rather than the
            // caller's image.
            image = Common.Instance.LoadBitmap((Bitmap)_image.Clone(), 40, 40);
            title = _title;
            description = _description;
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public override void Paint(Graphics g)
        {
            Brush fontBrush;
            Pen linePen2;
            if (!Selected)
            {
                fontBrush = Common.Instance.FontBrush;
                linePen2 = Common.Instance.Pen2;
            }
            else
            {
                fontBrush = Common.Instance.HighTextBrush;
                linePen2 = Common.Instance.HighTextPen2;
            }
            string newText;
            Size titleSize;
            if (image != null)
                g.DrawImage(image, Rectangle.Left + 2 * ScreenFactor, Rectangle.Top + 2 * ScreenFactor);
            // The title may use the width minus 94 screen-factor pixels and the description the
            // width minus 66: at factor 1 and width 240, that is 146 and 174 pixels.
            newText = Common.Instance.TruncateOneLine(g, title, Common.Instance.Font, this.Rectangle.Width - (24 + 70) * ScreenFactor);
            titleSize = g.MeasureString(newText, Common.Instance.Font).ToSize();
            g.DrawString(newText, Common.Instance.Font, fontBrush, Rectangle.Left + 50 * ScreenFactor, Rectangle.Top + 8 * ScreenFactor);
            newText = Common.Instance.TruncateOneLine(g, description, Common.Instance.SubFont, this.Rectangle.Width - (50 + 16) * ScreenFactor);
            // The description is placed below the measured title height plus 10 screen-factor
            // pixels, so a taller font moves it down.
            g.DrawString(newText, Common.Instance.SubFont, fontBrush, Rectangle.Left + 50 * ScreenFactor, Rectangle.Top + titleSize.Height + 10 * ScreenFactor);
            // The chevron spans 4 pixels wide and 8 tall (times the factor), ends 8 pixels from
            // the right edge and is centred vertically.
            int xLeft = Rectangle.Left + Rectangle.Width - 12 * ScreenFactor;
            int xRight = xLeft + 4 * ScreenFactor;
            int yCenter = Rectangle.Top + Rectangle.Height / 2;
            int yUp = yCenter - 4 * ScreenFactor;
            int yDown = yCenter + 4 * ScreenFactor;
            g.DrawLines(linePen2, new Point[] { new Point(xLeft, yUp), new Point(xRight, yCenter), new Point(xLeft, yDown) });
        }
    }
}
