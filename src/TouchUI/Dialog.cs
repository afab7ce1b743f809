/*
 * Extends Control with a title text and a scroll-content flag.
 */
using TouchUI;

namespace TouchUI
{
    public class Dialog : Control
    {
        public string Text { get; set; }

        public bool HasScrollControl { get; set; }
    }
}
