/*
 * Shows one audio file as an icon chosen by its extension, with its length and size written below,
 * inside a vertically scrollable panel. The constructor reads a WAV header into audioFmt and
 * audioLengthSec, or an MP3 header into mp3hdr, and clears these when reading fails. Paint draws
 * the icon, sliding it sideways while animationLeft is nonzero, and then the text from whichever
 * header was read. MouseUp and KeyUp start a slide by setting animationLeft and animationOffset,
 * which Paint steps down each frame. The Up and Down keys scroll within bounds.
 */
using System;
using System.Drawing;
using TouchUI;
using System.IO;
using DalveRix.Properties;
using DalveRix.TouchUI;
using SolbeVio.Tiers;
using System.Windows.Forms;
using DalveRix.MP3Enc;

namespace Sample {
    public class DetailScrollPanel : ScrollPanel {
        private Bitmap images;
        private int imageHeight;
        private int currentImage = 0;

        private int animationOffset = 0;
        private int animationLeft = 0;

        private FileInfo audioFile;
        private string audioTime = "00:00:00";
        public float audioLengthSec;
        public SolbeVio.Tiers.ACMStream.WaveFormat2 audioFmt;
        public MP3HeaderReader mp3hdr;

        public DetailScrollPanel(FileInfo _audioFile, int screenFactor, Rectangle r) {
            audioFile = _audioFile;
            // Extensions are compared after ToLower, so ".MP3" and ".Wav" match too.
            if (audioFile.Extension.ToLower().Equals(".mp3")) {
                images = Common.Instance.LoadBitmap(Resources.Audio_mp3, 96, 96);
                try {
                    mp3hdr = new MP3HeaderReader();
                    // A false result means the header could not be read, so mp3hdr is cleared and
                    // Paint writes no MP3 text.
                    if (!mp3hdr.ReadMP3Information(audioFile.FullName)) mp3hdr = null;
                }
                catch {
                    // For MP3 files audioFmt is never set, so Paint always takes the mp3hdr
                    // branch.
                    audioFmt = null;
                    audioLengthSec = 0;
                    mp3hdr = null;
                }
            }
            else if (audioFile.Extension.ToLower().Equals(".wav")) {
                images = Common.Instance.LoadBitmap(Resources.Audio_wav, 96, 96);
                try {
                    WaveHeaderReader whr = new WaveHeaderReader(audioFile.FullName);
                    // LengthInSeconds divides by the bit depth and the sample rate, so a zero in
                    // either throws and lands in the catch below.
                    audioFmt = whr.Format;
                    audioLengthSec = whr.LengthInSeconds;
                }
                catch {
                    audioFmt = null;
                    audioLengthSec = 0;
                }
            }
            ScreenFactor = screenFactor;
            Rectangle = r;
            // Scales the icon height to the panel width; a 96x96 icon in a 240-wide panel gives
            // 240. Paint later replaces it with the bitmap's own height.
            imageHeight = Rectangle.Width * images.Size.Height / images.Size.Width;
            // The scroll range is twice the icon height times screenFactor, e.g. 96 * 2 * 2 = 384.
            ScrollHeight = images.Height * 2 * screenFactor;
        }
        public override void Paint(Graphics g) {
            // From here on imageHeight is the bitmap's own height; it places the text and limits
            // where MouseUp accepts a swipe.
            base.Paint(g); imageHeight = images.Size.Height;

            if (animationLeft != 0) {
                // A second copy is drawn one panel width behind, on the side the slide started
                // from: with width 240 and animationLeft 180 the copies sit at -60 and 180.
                g.DrawImage(images, new Rectangle(animationLeft - Rectangle.Width * animationLeft.CompareTo(0), Rectangle.Top + ScrollTop, images.Width, images.Height), new Rectangle(0, 0, images.Width, images.Height), GraphicsUnit.Pixel);
                g.DrawImage(images, new Rectangle(animationLeft, Rectangle.Top + ScrollTop, images.Width, images.Height), new Rectangle(0, 0, images.Width, images.Height), GraphicsUnit.Pixel);
                // Each frame moves by a quarter of the width, so a 240 slide draws at 240, 180,
                // 120 and 60 and then stops.
                animationLeft -= animationOffset;
                // This snaps to rest when less than one step remains, which covers widths not
                // divisible by four; with width 250 the remainder is 2.
                if (Math.Abs(animationLeft) < Math.Abs(animationOffset)) {
                    animationLeft = 0;
                }
            }
            else {
                g.DrawImage(images, new Rectangle(Rectangle.Left, Rectangle.Top + ScrollTop, images.Width, images.Height), new Rectangle(0, 0, images.Width, images.Height), GraphicsUnit.Pixel);
            }

            if (audioFmt != null) {
                // Convert.ToInt32 rounds the seconds, and TimeSpan splits them, so 3725 shows as
                // 01:02:05.
                TimeSpan t = new TimeSpan(0, 0, Convert.ToInt32(audioLengthSec));
                g.DrawString(String.Format("Length: {0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds), Common.Instance.Font, Common.Instance.FontBrush, Rectangle.Left + 8 * ScreenFactor, Rectangle.Top + ScrollTop + imageHeight + 8, new StringFormat());
                // The size comes from the file on disk, integer-divided by 1024.
                g.DrawString(String.Format("Size: {0:0} KB", audioFile.Length / 1024), Common.Instance.Font, Common.Instance.FontBrush, Rectangle.Left + 8 * ScreenFactor, Rectangle.Top + ScrollTop + imageHeight + 8 + 30, new StringFormat());
            }
            else {
                if (audioFile.Extension.ToLower().Equals(".mp3") && mp3hdr != null) {
                    g.DrawString(String.Format("Length: {0} sec", mp3hdr.strLengthFormatted), Common.Instance.Font, Common.Instance.FontBrush, Rectangle.Left + 8 * ScreenFactor, Rectangle.Top + ScrollTop + imageHeight + 8, new StringFormat());
                    g.DrawString(String.Format("Size: {0:0} KB", mp3hdr.lngFileSize / 1024), Common.Instance.Font, Common.Instance.FontBrush, Rectangle.Left + 8 * ScreenFactor, Rectangle.Top + ScrollTop + imageHeight + 8 + 30, new StringFormat());
                }
            }
        }

        public override void MouseUp(Point p) {
            base.MouseUp(p);
            // A swipe counts only when it ends above imageHeight, over the icon. A positive
            // HorizontalGesture means the pointer moved left.
            if (HorizontalGesture != 0 && p.Y < imageHeight) {
                // currentImage only moves between 0 and 1; a leftward swipe slides the icon in
                // from the right.
                if (HorizontalGesture > 0 && currentImage < 1) {
                    animationOffset = Rectangle.Width / 4;
                    animationLeft = Rectangle.Width;
                    currentImage++;
                }
                else if (HorizontalGesture < 0 && currentImage > 0) {
                    animationOffset = -Rectangle.Width / 4;
                    animationLeft = -Rectangle.Width;
                    currentImage--;
                }
            }
        }

        public override void KeyUp(KeyEventArgs e) {
            base.KeyUp(e);

            if (e.KeyCode == Keys.Up) {
                // Up moves the content down by a quarter of the panel height, clamped at 0.
                ScrollTop = ScrollTop + Rectangle.Height / 4;
                if (ScrollTop > 0) ScrollTop = 0;
            }
            else if (e.KeyCode == Keys.Down) {
                ScrollTop = ScrollTop - Rectangle.Height / 4;
                // The lower clamp keeps the content's end in view; with height 300, top 20 and
                // ScrollHeight 384 the limit is -104.
                if (ScrollTop < Rectangle.Height - Rectangle.Top - ScrollHeight) ScrollTop = Rectangle.Height - Rectangle.Top - ScrollHeight;
            }

            else if (e.KeyCode == Keys.Right && currentImage < 1) {
                // Right and Left repeat the swipe logic without the position check.
                animationOffset = Rectangle.Width / 4;
                animationLeft = Rectangle.Width;
                currentImage++;
            }
            else if (e.KeyCode == Keys.Left && currentImage > 0) {
                animationOffset = -Rectangle.Width / 4;
                animationLeft = -Rectangle.Width;
                currentImage--;
            }

            // Every key is marked handled, including unmatched ones.
            e.Handled = true;
        }
    }
}
