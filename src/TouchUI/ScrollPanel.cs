/*
 * A scrollable panel whose painting only advances ScrollControl's momentum and snap-back.
 */
using System.Drawing;
using DalveRix;

namespace TouchUI {
    public class ScrollPanel : ScrollControl {
        public override void Paint(Graphics g) {
            DoAutomaticMotion();
        }
    }
}
