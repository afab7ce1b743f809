/*
 * Base types for the custom-drawn touch UI. Control holds a rectangle, a screen factor and a back
 * color, and offers empty virtual paint, pointer, key and resize hooks. ScrollListItem adds a
 * selection flag.
 */
using System.Windows.Forms;
using System.Drawing;

namespace TouchUI
{
    public class Control
    {
        public Rectangle Rectangle { get; set; }

        public int ScreenFactor { get; set; }

        public Color BackColor { get; set; }

        public Control()
        {
            // Subclasses that never set a color still clear to the window color.
            BackColor = SystemColors.Window;
        }

        public virtual void Paint(Graphics g)
        {
        }

        public virtual void MouseDown(Point p)
        {
        }

        public virtual void MouseMove(Point p)
        {
        }

        public virtual void MouseUp(Point p)
        {
        }

        public virtual void Resize(Rectangle r)
        {
        }

        public virtual void KeyDown(KeyEventArgs e)
        {
        }

        public virtual void KeyUp(KeyEventArgs e)
        {
        }
    }

    public class ScrollListItem : Control
    {
        public bool Selected { get; set; }
    }
}
