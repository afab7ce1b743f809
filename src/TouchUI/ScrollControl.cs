/*
 * Implements drag scrolling with momentum. MouseMove shifts ScrollTop by the vertical drag,
 * MouseUp turns the last drag step into a velocity, and DoAutomaticMotion, called from subclasses'
 * Paint, decays that velocity and then eases overshoot back to the edges. renderLockFlag lets only
 * one drag step apply per frame, because DoAutomaticMotion is what clears it. MouseUp also records
 * a tap in PointSelected and a horizontal swipe wider than 50 pixels in HorizontalGesture, which
 * subclasses read after calling base.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TouchUI {
    public class ScrollControl : Control {
        private Point previousPoint = Point.Empty;
        private Point mouseDownPoint;
        private bool mouseIsDown;
        private int draggedDistance;
        private float snapBackFactor = .4f;
        /// <summary>
        /// Release velocity is 50 times the last drag step, capped at ±500; a 6-pixel step gives
        /// 300.
        /// </summary>
        private float dragDistanceFactor = 50;
        private float maxVelocity = 500;
        private float deaccelerationFactor = .9f;
        private float borderDeaccelerationFactor = .5f;

        /// <summary>
        /// Each frame moves by elapsedTime * velocity, so 0.08 * 300 = 24 pixels.
        /// </summary>
        private float elapsedTime = 0.08f;

        private bool renderLockFlag = false;
        private float velocity;

        public int ScrollTop { get; set; }
        public int ScrollHeight { get; set; }
        public bool PointSelected { get; set; }
        public int HorizontalGesture { get; set; }

        public ScrollControl() {
            ScrollTop = 0;
            ScrollHeight = 0;
            PointSelected = false;
        }

        public override void MouseDown(Point p) {
            mouseIsDown = true;
            // A press stops a coasting list, so a release without a drag step leaves it still.
            velocity = 0;
            mouseDownPoint = p;
            previousPoint = mouseDownPoint;
        }

        public override void MouseMove(Point p) {
            if (!mouseIsDown) return;

            // Only the first move after each frame is applied, so draggedDistance is a single
            // frame's step.
            if (!renderLockFlag) {
                renderLockFlag = true;
                int distance = p.Y - previousPoint.Y;
                draggedDistance = distance;
                scroll(distance);
                previousPoint = p;
            }
        }

        public override void MouseUp(Point p) {
            if (!mouseIsDown) return;

            // Velocity is set only if a drag step is pending; otherwise it stays at the zero that
            // MouseDown set.
            if (renderLockFlag) {
                velocity = Math.Min(Math.Max(dragDistanceFactor * draggedDistance, -maxVelocity), maxVelocity);
                draggedDistance = 0;
                DoAutomaticMotion();
            }

            // The release counts as a tap when the vertical travel is under 5 pixels.
            PointSelected = Math.Abs(p.Y - mouseDownPoint.Y) < 5;


            if (Math.Abs(mouseDownPoint.X - p.X) > 50) {
                HorizontalGesture = mouseDownPoint.X - p.X;
            }
            else {
                HorizontalGesture = 0;
            }

            mouseIsDown = false;
        }

        public virtual void DoAutomaticMotion() {
            renderLockFlag = false;
            if (!mouseIsDown) {

                // Each frame multiplies velocity by 0.9, and again by 0.5 while the content is
                // past an edge: 300 becomes 270, or 135 beyond an edge.
                velocity *= deaccelerationFactor;

                if (ScrollTop > 0 || ScrollTop + ScrollHeight < Rectangle.Height) {
                    velocity *= borderDeaccelerationFactor;
                }

                float distance = elapsedTime * velocity;

                // Once a frame's step drops below one pixel, coasting ends and snap-back begins.
                if (Math.Abs(distance) >= 1) {
                    scroll((int)distance);
                    return;
                }

                // snap back to borders of list control

                if (ScrollTop != 0) {

                    // short gap at the top of the list control

                    if (ScrollTop > 0) {
                        // Closes 40% of the top gap per frame, at least one pixel, so a gap of 50
                        // shrinks by 20.
                        scroll(-Math.Max(1, (int)(snapBackFactor * ScrollTop)));
                        return;
                    }

                    // if scroll height is greater than the height of the list control, allow it to scroll to the bottom

                    else if (ScrollHeight > Rectangle.Height) {
                        // bottom is where the content ends; a gap below it is closed by 40% per
                        // frame.
                        int bottom = ScrollTop + ScrollHeight + Rectangle.Top;
                        if (bottom < Rectangle.Height) {
                            scroll(Math.Max(1, (int)(snapBackFactor * (Rectangle.Height - bottom))));
                            return;
                        }
                    }

                    // snap any remaining gap at the top of the list control

                    else {
                        // This branch is reached when the content is shorter than the control and
                        // ScrollTop is negative; with ScrollTop -50 it moves down by 20.
                        scroll(Math.Max(1, -(int)(snapBackFactor * ScrollTop)));
                    }
                }
            }
        }

        private void scroll(int offset) {
            // A zero offset leaves ScrollTop untouched.
            if (offset == 0) return;

            ScrollTop += offset;
        }
    }
}
