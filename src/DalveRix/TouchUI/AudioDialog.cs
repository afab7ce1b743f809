/*
 * Lists the .mp3 and .wav files of one directory under an optional title header and reports which
 * row the user picks. The constructor places a ScrollList below the header. GetAudioFiles or
 * AddItem fill that list and recompute its scroll height. Pointer events are shifted up by the
 * header height before they reach the list. When the list raises Selected, the dialog copies the
 * list's SelectedLine and raises its own Selected, so GetSelectedItem then returns that row.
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
    public class AudioDialog : Dialog
    {
        private ScrollList scrollList;
        /// <summary>
        /// Zero on non-touch devices, so no header is drawn and the list starts at the top; on
        /// touch devices it is 24 pixels times the screen factor, e.g. 48 at factor 2.
        /// </summary>
        private int headerHeight;
        public int SelectedLine
        {
            get;
            set;
        }

        public AudioDialog(int screenFactor, Rectangle r)
        {
            BackColor = SystemColors.Window;
            Text = "List";
            // No row is selected until a tap or a key picks one, as in the list.
            SelectedLine = -1;

            ScreenFactor = screenFactor;
            Rectangle = r;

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

            // Room for the rows plus three spare row heights, e.g. 80 * (5 + 3) = 640 for five
            // rows at factor 2; the list is still empty here, so this is three rows' height.
            scrollList.ScrollHeight = scrollList.ListItemHeight * (scrollList.ListItems.Count + 3);
            HasScrollControl = true;
            scrollList.Selected += new EventHandler(scrollList_Selected);
        }

        public void GetAudioFiles(string pathDirectory, bool clearList = false)
        {
            // A missing directory leaves the rows, the title and the scroll height unchanged; only
            // files directly in the directory are read, not subfolders.
            if (Directory.Exists(pathDirectory))
            {
                Text = pathDirectory;
                // Without clearList the new rows are appended after the existing ones, so listing
                // the same directory twice shows its files twice.
                if (clearList)
                    scrollList.ListItems.Clear();
                string[] files = Directory.GetFiles(pathDirectory);
                foreach (string f in files)
                {
                    FileInfo fInfo = new FileInfo(f);
                     // ToLower makes the match case-insensitive, so .MP3 also counts; files with
                     // any other extension are skipped.
                     if (fInfo.Extension.ToLower().Equals(".mp3"))
                    {
                        DialogListItem item;
                        // Sizes are whole kilobytes by integer division: 1536 bytes shows as 1KB,
                        // and files under 1024 bytes show as 0KB.
                        string description = string.Format("{0}   {1}KB",fInfo.CreationTime.ToString("yyyy-MM-dd"),(fInfo.Length / 1024));
                        item = new DialogListItem(ScreenFactor, fInfo.Name, description, Resources.Audio_mp3);
                        // The row keeps the file's full path in Tag for whoever reads the selected
                        // item.
                        item.Tag = fInfo.FullName;
                        scrollList.ListItems.Add(item);
                    }
                    else if (fInfo.Extension.ToLower().Equals(".wav"))
                    {
                        DialogListItem item;
                        string description = string.Format("{0}   {1}KB", fInfo.CreationTime.ToString("yyyy-MM-dd"), (fInfo.Length / 1024));
                        item = new DialogListItem(ScreenFactor, fInfo.Name, description, Resources.Audio_wav);
                        item.Tag = fInfo.FullName;
                        scrollList.ListItems.Add(item);
                    }
                }
                scrollList.ScrollHeight = scrollList.ListItemHeight * (scrollList.ListItems.Count + 3);
            }
        }

        public void AddItem(String title, String description)
        {
            // An empty image name makes DialogListItem load no icon.
            scrollList.ListItems.Add(new DialogListItem(ScreenFactor, title, description, ""));
            scrollList.ScrollHeight = scrollList.ListItemHeight * (scrollList.ListItems.Count + 3);
        }

        public void ClearItems()
        {
            scrollList.ListItems.Clear();
        }

        /// <summary>
        /// Returns null only for an empty list; otherwise SelectedLine must be a valid index, and
        /// the as cast yields null for a row that is not a DialogListItem.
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
            // The copy happens before the event is raised, so handlers that call GetSelectedItem
            // see the row just picked.
            SelectedLine = scrollList.SelectedLine;
            OnSelected(e);
        }
        public override void Paint(Graphics g)
        {
            // The list is drawn before the header, so rows scrolled up under the header are
            // covered by the header fill.
            g.Clear(BackColor);
            scrollList.Paint(g);
            if (headerHeight > 0)
            {
                g.FillRectangle(Common.Instance.BackBrush, 0, 0, Rectangle.Width, headerHeight);
                g.DrawString(Common.Instance.FormatText(Text, 0.9), Common.Instance.Font, Common.Instance.HighBrush, 8 * ScreenFactor, 5 * ScreenFactor);
                g.DrawLine(Common.Instance.Pen, 0, headerHeight - 1, Rectangle.Width, headerHeight - 1);
            }

            // With no rows, a two-line hint is drawn below the header in place of the list.
            if (scrollList.ListItems.Count == 0)
            {
                g.DrawString(Common.Instance.FormatText("Please select an audio file directory", 0.9),
                    Common.Instance.Font, Common.Instance.HighBrush, 8 * ScreenFactor, 15 * ScreenFactor + headerHeight);
                g.DrawString(Common.Instance.FormatText("Option -> Audio Storage Path", 0.9),
                    Common.Instance.Font, Common.Instance.HighBrush, 8 * ScreenFactor, 50 * ScreenFactor + headerHeight);
            }
        }

        public override void MouseDown(Point p)
        {
            // Subtracting the header height turns dialog coordinates into list coordinates: at
            // factor 2, a tap at y 100 reaches the list as y 52.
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
            // Key moves update SelectedLine here but do not raise Selected.
            SelectedLine = scrollList.SelectedLine;
        }

        public override void Resize(Rectangle r)
        {
            Rectangle = r;
            scrollList.Rectangle = new Rectangle(0, headerHeight, r.Width, r.Height - headerHeight);
        }


    }




}
