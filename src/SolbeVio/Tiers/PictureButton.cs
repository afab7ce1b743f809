/*
 * A Windows Forms control that paints an image stretched over its client area and shrinks it by 8
 * pixels on each side while pressed. It centres its Text over the image and can draw an outline.
 * img is the image actually drawn: the BackgroundImage while enabled, or a grayscale copy from
 * ConvertToGrayscale while disabled, rebuilt on each enabled change.
 */
using System;
using System.Drawing;

namespace SolbeVio.Tiers
{
    public class PictureButton : System.Windows.Forms.Control
    {
        Image backgroundImage;

        public Image BackgroundImage
        {
            get { return backgroundImage; }
            // Setting the image also makes it the drawn image at once, even while disabled; a gray
            // copy is only made on the next enabled change.
            set { img = backgroundImage = value; }
        }

        private Bitmap ConvertToGray(Image picOriginal)
        {
            Bitmap dstImage = (Bitmap)picOriginal.Clone();
            int i, j, height, width;
            height = dstImage.Size.Height;
            width = dstImage.Size.Width;
            for (i = 0; i < height; i++)
            {
                for (j = 0; j < width; j++)
                {
                    Color c = dstImage.GetPixel(j, i);

                    // Plain average with integer division: (30, 60, 91) gives 181 / 3 = 60.
                    int num = (c.R + c.G + c.B) / 3;
                    dstImage.SetPixel(j, i, Color.FromArgb(num, num, num));
                }
            }
            return dstImage;
        }

        private Bitmap ConvertToGrayscale(Bitmap source)
        {
            Bitmap newBitmap = new Bitmap(source.Width, source.Height);


            for (int y = 0; y < newBitmap.Height; y++)
            {
                for (int x = 0; x < newBitmap.Width; x++)
                {
                    Color pixel = source.GetPixel(x, y);

                    // Weighted sum favouring green; the cast truncates, so (200, 100, 50) gives 60
                    // + 59 + 5.5 = 124.5, stored as 124. FromArgb with three values makes every
                    // result pixel opaque.
                    int colorSum = (int)((pixel.R * 0.30) + (pixel.G * 0.59) + (pixel.B * 0.11));

                    newBitmap.SetPixel(x, y, Color.FromArgb(colorSum, colorSum, colorSum));
                }
            }

            return newBitmap;
        }

        Boolean bDrawBorder = false;
        public Boolean DrawBorder
        {
            get { return bDrawBorder; }
            set { bDrawBorder = value; }
        }

        //处理禁用状态的按钮
        protected override void OnEnabledChanged(EventArgs e)
        {
            // The grayscale copy of an earlier disable is released before img is replaced.
            if (img != this.backgroundImage && img != null)
            {
                img.Dispose();
            }
            if (!this.Enabled)
            {
                // The temporary copy is disposed when the using block ends; the gray bitmap is a
                // separate new bitmap and stays.
                using (Bitmap source = new Bitmap(this.backgroundImage))
                {
                    img = ConvertToGrayscale(source);
                }
            }
            else
            {
                img = this.backgroundImage;
            }
            base.OnEnabledChanged(e);
        }

        bool pressed = false;
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // Each press and release repaints, so the inset pressed look appears and clears.
            pressed = true;
            Invalidate();
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            pressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        private Image img;
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Nothing is drawn until BackgroundImage is set.
            if (img != null && pressed)
            {
                // The source rectangle uses BackgroundImage's size for either image, which fits
                // because the gray copy is built at that size.
                e.Graphics.DrawImage(img, new Rectangle(8, 8, this.ClientRectangle.Width-16, this.ClientRectangle.Height-16), new Rectangle(0, 0, this.BackgroundImage.Width, this.BackgroundImage.Height), GraphicsUnit.Pixel);
            }
            else if (img != null)
            {
                e.Graphics.DrawImage(img, this.ClientRectangle, new Rectangle(0, 0, this.BackgroundImage.Width, this.BackgroundImage.Height), GraphicsUnit.Pixel);
            }
            if (Text.Length > 0)
            {
                SizeF s = e.Graphics.MeasureString(this.Text, this.Font);
                using (SolidBrush brush = new SolidBrush(this.ForeColor))
                {
                    // Centred: at client width 100 and text width 40, x is 30.
                    e.Graphics.DrawString(this.Text, this.Font, brush,
                    (this.ClientSize.Width - s.Width) / 2, (this.ClientSize.Height - s.Height) / 2);
                }
            }
            if (this.bDrawBorder)
            {
                using (Pen pen = new Pen(Color.Black))
                {
                    // Minus one because DrawRectangle covers width + 1 pixels, which keeps the
                    // right and bottom edges inside the client area.
                    e.Graphics.DrawRectangle(pen, 0, 0, this.ClientSize.Width - 1, this.ClientSize.Height - 1);
                }
            }
            base.OnPaint(e);
        }

    }
}
