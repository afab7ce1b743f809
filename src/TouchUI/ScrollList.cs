/*
 * Draws a vertical list of fixed-height items on top of ScrollControl's scrolling. Each Paint
 * first advances the motion, then gives each visible row its Rectangle and Selected flag before it
 * paints itself, and highlights SelectedLine. A tap, read from PointSelected after base.MouseUp,
 * or the Enter key raises Selected. Up and Down move SelectedLine and shift ScrollTop so that the
 * row stays in view. SelectedLine is -1 until a row is picked.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

namespace TouchUI {
    public class ScrollList : ScrollControl
    {
        public List<ScrollListItem> ListItems { get; set; }
        public int ListItemHeight { get; set; }
        public Brush HighBrush { get; set; }
        public Brush GrayBrush { get; set; }
        public int SelectedLine { get; set; }

        public event EventHandler Selected;

        public ScrollList() {
            ListItems = new List<ScrollListItem>();
            SelectedLine = -1;
        }

        protected virtual void OnSelected(EventArgs e) {
            if (Selected != null)
                Selected(this, e);
        }

        public override void Paint(Graphics g) {
            DoAutomaticMotion();
            // With ScrollTop -130 and a row height of 40, the first row drawn is 3. The +2 below
            // covers rows cut off at both ends.
            int firstIndex = Math.Max(-(ScrollTop / ListItemHeight),0);
            int lastIndex = Math.Min(firstIndex + Rectangle.Height / ListItemHeight + 2, ListItems.Count);
            for (int i = firstIndex; i < lastIndex; i++) {
                if (i == SelectedLine) {
                    ListItems[i].Selected = true;
                    g.FillRectangle(HighBrush, new Rectangle(0, Rectangle.Top + ListItemHeight * i + ScrollTop, Rectangle.Width, ListItemHeight));
                }
                else {
                    ListItems[i].Selected = false;
                }

                ListItems[i].Rectangle = new Rectangle(0, Rectangle.Top + ListItemHeight * i + ScrollTop, Rectangle.Width, ListItemHeight);
                ListItems[i].Paint(g);
            }
        }

        public override void MouseUp(Point p) {
            base.MouseUp(p);

            if (PointSelected) {
                // Measures from the content top: with p.Y 130, ScrollTop -40 and a row height of
                // 40, dist is 170, which gives row 4.
                int dist = p.Y - ScrollTop;
                if (dist > 0 && dist < ListItemHeight * ListItems.Count) {
                    int i = dist / ListItemHeight;
                    SelectedLine = i;
                    OnSelected(EventArgs.Empty);
                }
            }
        }

        public override void KeyUp(KeyEventArgs e) {
            base.KeyUp(e);

            bool refresh = false;
            if (e.KeyCode == Keys.Up) {
                if (SelectedLine > 0) {
                    SelectedLine--;
                    refresh = true;
                }
            }
            if (e.KeyCode == Keys.Down) {
                if (SelectedLine < ListItems.Count - 1) {
                    SelectedLine++;
                    refresh = true;
                }
            }

            if (refresh) {
                // handle moving up through the list
                int top = ListItemHeight * SelectedLine + ScrollTop;
                // If the row's top is above the view, the list scrolls down by that amount.
                if (top < 0)
                    ScrollTop -= top;

                // handle moving down through the list
                int bottom = ListItemHeight * SelectedLine + ListItemHeight + ScrollTop;
                // If the row's bottom passes the visible height, the list shifts up by the
                // overflow.
                if (bottom > Rectangle.Height - Rectangle.Top) {
                    ScrollTop = ScrollTop + ((Rectangle.Height - Rectangle.Top - bottom));
                }
            }

            if (e.KeyCode == Keys.Enter) {
                // Enter raises Selected only after a row has been chosen.
                if (SelectedLine > -1) {
                    OnSelected(EventArgs.Empty);
                }
            }
            e.Handled = true;
        }
    }
}
