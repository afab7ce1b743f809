/*
 * Offers a fixed list of six recording codecs, three MP3 and three WAV, under an optional title
 * header and reports the row the user picks. Each row is titled with its AudioCodec name. The
 * dialog also has file-listing and item methods like the audio file list, and it routes input the
 * same way. Pointer events are shifted by the header height. The list's Selected event is relayed
 * after its SelectedLine has been copied.
 */
using System;
using System.Collections.Generic;
using TouchUI;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using DalveRix.Properties;
using DalveRix;

namespace DalveRix.TouchUI
{
    public class CodecDialog : Dialog
    {
        private ScrollList scrollList;
        private int headerHeight;
        /// <summary>
        /// Not set in the constructor, so it holds the int default 0 until the list reports a
        /// selection or a key is released.
        /// </summary>
        public int SelectedLine
        {
            get;
            set;
        }

        public CodecDialog(int screenFactor, Rectangle r)
        {
            BackColor = SystemColors.Window;
            Text = "Audio Recording Codec";

            ScreenFactor = screenFactor;
            Rectangle = r;

            // Only touch devices get a header, 24 pixels times the screen factor; elsewhere
            // headerHeight stays 0 and the list fills the dialog.
            if (Common.Instance.TouchDevice)
            {
                headerHeight = 24;
                headerHeight *= screenFactor;
            }
            scrollList = new ScrollList
            {
                Rectangle = new Rectangle(0, headerHeight, r.Width, r.Height - headerHeight),
                ListItemHeight = 40 * screenFactor,
                ScreenFactor = screenFactor,
                HighBrush = Common.Instance.HighBrush,
                GrayBrush = Common.Instance.GrayBrush,
            };

            // Rows are added in the order MP3_HIGH to WAV_LOW, so SelectedLine 0 to 5 matches
            // those names in that order; the description strings are shown exactly as given.
            scrollList.ListItems.Add(new DialogListItem(ScreenFactor, AudioCodec.MP3_HIGH.ToString(), "8000 x 64 Khz", Resources.Audio_mp3));
            scrollList.ListItems.Add(new DialogListItem(ScreenFactor, AudioCodec.MP3_MEDIUM.ToString(), "8000 x 32 Khz", Resources.Audio_mp3));
            scrollList.ListItems.Add(new DialogListItem(ScreenFactor, AudioCodec.MP3_LOW.ToString(), "8000 x 16 Khz", Resources.Audio_mp3));
            scrollList.ListItems.Add(new DialogListItem(ScreenFactor, AudioCodec.WAV_HIGH.ToString(), "22050 hz x 16 x 1", Resources.Audio_wav));
            scrollList.ListItems.Add(new DialogListItem(ScreenFactor, AudioCodec.WAV_MEDIUM.ToString(), "11025 hz x 16 x 1", Resources.Audio_wav));
            scrollList.ListItems.Add(new DialogListItem(ScreenFactor, AudioCodec.WAV_LOW.ToString(), "22050 hz x 8 x 1", Resources.Audio_wav));

            // Six rows plus one spare row height: at factor 1 this is 40 * 7 = 280.
            scrollList.ScrollHeight = scrollList.ListItemHeight * (scrollList.ListItems.Count + 1);
            HasScrollControl = true;
            scrollList.Selected += new EventHandler(scrollList_Selected);
        }

        //List Audio Files in Devices.
        public void GetAudioFiles(string pathDirectory, bool clearList = false)
        {
            // A found directory replaces the header text with its path; with clearList false, its
            // files are added after the six codec rows.
            if (Directory.Exists(pathDirectory))
            {
                Text = pathDirectory;
                if (clearList)
                    scrollList.ListItems.Clear();
                string[] files = Directory.GetFiles(pathDirectory);
                foreach (string f in files)
                {
                    FileInfo fInfo = new FileInfo(f);
                    if (fInfo.Extension.ToLower().Equals(".mp3"))
                    {
                        DialogListItem item;
                        // The row description here is only the last access date, with no size.
                        item = new DialogListItem(ScreenFactor, fInfo.Name, fInfo.LastAccessTime.ToString("yyyy-MM-dd"), Resources.Audio_mp3);
                        item.Tag = fInfo.FullName;
                        scrollList.ListItems.Add(item);
                    }
                    else if (fInfo.Extension.ToLower().Equals(".wav"))
                    {
                        DialogListItem item;
                        item = new DialogListItem(ScreenFactor, fInfo.Name, fInfo.LastAccessTime.ToString("yyyy-MM-dd"), Resources.Audio_wav);
                        item.Tag = fInfo.FullName;
                        scrollList.ListItems.Add(item);
                    }
                }
                // After a listing, the scroll height keeps three spare rows instead of the
                // constructor's one.
                scrollList.ScrollHeight = scrollList.ListItemHeight * (scrollList.ListItems.Count + 3);
            }
        }

        public void AddItem(String title, String description)
        {
            // An empty image name leaves the row without an icon.
            scrollList.ListItems.Add(new DialogListItem(ScreenFactor, title, description, ""));
            scrollList.ScrollHeight = scrollList.ListItemHeight * (scrollList.ListItems.Count + 3);
        }

        public void ClearItems()
        {
            scrollList.ListItems.Clear();
        }

        /// <summary>
        /// Returns null only when the list is empty; otherwise SelectedLine must index an existing
        /// row, and a row that is not a DialogListItem comes back as null.
        /// </summary>
        public DialogListItem GetSelectedItem()
        {
            if (scrollList.ListItems.Count > 0)
            {
                return scrollList.ListItems[SelectedLine] as DialogListItem;
            }
            else
                return null;
        }

        public event EventHandler Selected;

        protected virtual void OnSelected(EventArgs e)
        {
            if (Selected != null)
            {
                Selected(this, e);
            }
        }
        private void scrollList_Selected(object sender, EventArgs e)
        {
            // The copy happens before relaying, so subscribers reading SelectedLine or
            // GetSelectedItem get the new row.
            SelectedLine = scrollList.SelectedLine;
            OnSelected(e);
        }

        public override void Paint(Graphics g)
        {
            g.Clear(BackColor);
            // The list is painted first and the header afterwards, so scrolled rows never show
            // through the header band.
            scrollList.Paint(g);
            if (headerHeight > 0)
            {
                g.FillRectangle(Common.Instance.BackBrush, 0, 0, Rectangle.Width, headerHeight);
                g.DrawString(Common.Instance.FormatText(Text, 0.9), Common.Instance.Font, Common.Instance.HighBrush, 8 * ScreenFactor, 5 * ScreenFactor);
                g.DrawLine(Common.Instance.Pen, 0, headerHeight - 1, Rectangle.Width, headerHeight - 1);
            }
        }

        public override void MouseDown(Point p)
        {
            // At factor 3 the header is 72 pixels high, so a tap at y 200 reaches the list as y
            // 128.
            scrollList.MouseDown(new Point(p.X, p.Y - headerHeight));
        }

        public override void MouseMove(Point p)
        {
            scrollList.MouseMove(new Point(p.X, p.Y - headerHeight));
        }

        public override void MouseUp(Point p)
        {
            scrollList.MouseUp(new Point(p.X, p.Y - headerHeight));
        }

        public override void KeyDown(KeyEventArgs e)
        {
            scrollList.KeyDown(e);
        }

        public override void KeyUp(KeyEventArgs e)
        {
            scrollList.KeyUp(e);
            // Keyboard moves sync SelectedLine without raising Selected.
            SelectedLine = scrollList.SelectedLine;
        }

        public override void Resize(Rectangle r)
        {
            Rectangle = r;
            // headerHeight was fixed at construction, so only the list rectangle follows the new
            // size.
            scrollList.Rectangle = new Rectangle(0, headerHeight, r.Width, r.Height - headerHeight);
        }


    }




}
