/*
 * Shows details of one audio file, named by the path passed as tag, in a DetailScrollPanel under
 * an optional header that shows the file name. The MP3 header, WAV format and length properties
 * read and write the panel's fields directly. Pointer and key events go to the panel, with y
 * shifted by the header height. Each press and release pair is also passed to CheckDirection, and
 * a Back swipe raises OnNavigateBack.
 */
using System;
using TouchUI;
using System.Drawing;
using SolbeVio.Tiers.ACMStream;
using DalveRix.MP3Enc;
using DalveRix;
using System.Windows.Forms;
using System.IO;

namespace Sample
{
    public class DetailDialog: Dialog
    {
        private DetailScrollPanel detailScrollPanel;
        private int headerHeight;
        private int productNo;
        public FileInfo audioFile;
        private frmDictaphone parent;

        public event delegate_NavigateBack OnNavigateBack;

        public DetailDialog(int screenFactor, Rectangle r, string tag)
        {
            // FileInfo only describes the path here; Name is taken from the path, so the file need
            // not exist for the title to be set.
            audioFile = new FileInfo(tag);
            Text = audioFile.Name;
            if (DalveRix.TouchUI.Common.Instance.TouchDevice)
            {
                headerHeight = 24;
                headerHeight *= screenFactor;
            }
            ScreenFactor = screenFactor;
            Rectangle = r;
            productNo = 0;
            detailScrollPanel = new DetailScrollPanel(audioFile,ScreenFactor, new Rectangle(0, headerHeight, r.Width, r.Height - headerHeight));
            HasScrollControl = true;
        }
        public MP3HeaderReader MP3Header
        {
            get { return detailScrollPanel.mp3hdr; }
            set { detailScrollPanel.mp3hdr = value; }
        }

        public WaveFormat2 WavFormat
        {
            get { return detailScrollPanel.audioFmt; }
            set { detailScrollPanel.audioFmt = value; }
        }
        public int WavFormatLength
        {
            get { return Convert.ToInt32( detailScrollPanel.audioLengthSec); }
            set { detailScrollPanel.audioLengthSec = value; }
        }

        public override void Paint(Graphics g)
        {
            g.Clear(BackColor);
            detailScrollPanel.Paint(g);
            if (headerHeight > 0)
            {
                g.FillRectangle(DalveRix.TouchUI.Common.Instance.BackBrush, 0, 0, Rectangle.Width, headerHeight);
                g.DrawString(DalveRix.TouchUI.Common.Instance.FormatText(Text,0.9),DalveRix.TouchUI.Common.Instance.Font,DalveRix.TouchUI.Common.Instance.HighBrush,8 * ScreenFactor,5 * ScreenFactor);
                g.DrawLine(DalveRix.TouchUI.Common.Instance.Pen, 0, headerHeight - 1, Rectangle.Width,headerHeight -1);
            }
        }

        /// <summary>
        /// Point.Empty marks that no press has been seen; it is not cleared after a release, and a
        /// press at panel point (0,0) equals it and so skips the swipe check.
        /// </summary>
        private Point ptLastStart = Point.Empty;
        public override void MouseDown(Point p)
        {
            detailScrollPanel.MouseDown(new Point(p.X, p.Y - headerHeight));
            // Kept in the same shifted coordinates as the release point, so the header offset
            // cancels out when the two are compared.
            ptLastStart = new Point(p.X, p.Y - headerHeight);
        }

        public override void MouseMove(Point p)
        {
            detailScrollPanel.MouseMove(new Point(p.X, p.Y - headerHeight));
        }

        public override void MouseUp(Point p)
        {
            detailScrollPanel.MouseUp(new Point(p.X, p.Y - headerHeight));
            Point _ptLastStop = new Point(p.X, p.Y - headerHeight);
            if (ptLastStart != Point.Empty)
            {
                // Only Back acts; None and Forword are ignored, and the back handler is called
                // with no arguments.
                switch (DalveRix.TouchUI.Common.Instance.CheckDirection(ptLastStart, _ptLastStop))
                {
                    case DalveRix.TouchUI.MoveDirction.None:
                        break;
                    case DalveRix.TouchUI.MoveDirction.Forword:
                        break;
                    case DalveRix.TouchUI.MoveDirction.Back:
                        if (OnNavigateBack != null)
                        {
                            OnNavigateBack();
                        }
                        break;
                }
            }
        }

        public override void KeyDown(KeyEventArgs e)
        {
            detailScrollPanel.KeyDown(e);
        }

        public override void KeyUp(KeyEventArgs e)
        {
            detailScrollPanel.KeyUp(e);
        }

        public override void Resize(Rectangle r)
        {
            Rectangle = r;
            // headerHeight was fixed at construction, so only the panel rectangle tracks the new
            // size.
            detailScrollPanel.Rectangle =new Rectangle(0, headerHeight, r.Width, r.Height - headerHeight);
        }
    }
}
