/*
 * Checks the list and detail pages: which files the list shows, the hint on an empty folder, how a
 * long title is cut, how taps, swipes, keys and flings move between pages and scroll the list, and
 * how the codec page sets the recording format. Painting is checked by forcing a repaint with
 * Refresh and then reading pixels from the shared PaintBitmap. Scroll state is read from the list
 * page's private scrollList field. WaveFormat2Check is also used by the recording tests.
 */
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using DalveRix.TouchUI;
using Sample;
using TouchUI;
using Xunit;

namespace DalveRix.Tests
{
    public class PagesTests
    {
        [Fact]
        public void ListShowsTheFolderMp3AndWavFilesOnly()
        {
            string folder = App.NewFolder("b.wav", "d.Wav");
            File.WriteAllText(Path.Combine(folder, "a.MP3"), "");
            File.WriteAllText(Path.Combine(folder, "c.txt"), "");
            using (App app = new App(folder))
            {
                // Extensions match without regard to case, so a.MP3 and d.Wav are listed while
                // c.txt is not. The title shows the folder path, and with rows present no hint is
                // drawn.
                Assert.Equal(new[] { "a.MP3", "b.wav", "d.Wav" }, app.Rows().OrderBy(t => t));
                Assert.Equal(folder, app.Top.Text);
                Assert.False(HintShown(app));
            }
            using (App app = new App(App.NewFolder()))
            {
                Assert.Empty(app.Rows());
                Assert.True(HintShown(app));
            }
            // A long title is cut short of the row's chevron.
            folder = App.NewFolder(new string('W', 200) + ".wav");
            // A title of 200 W characters is far wider than the screen. The check finds no pixel
            // with red below 128 in rows 32 to 45, between 40 and 14 pixels from the right edge.
            using (App app = new App(folder))
            {
                Assert.False(App.Run(() =>
                {
                    app.Form.Refresh();
                    Bitmap page = Common.Instance.PaintBitmap;
                    int width = Screen.PrimaryScreen.Bounds.Width;
                    for (int y = 32; y < 46; y++)
                        for (int x = width - 40; x < width - 14; x++)
                            if (page.GetPixel(x, y).R < 128)
                                return true;
                    return false;
                }));
            }
        }

        /// <summary>
        /// Whether the page shows text in the hint's colour below its header.
        /// </summary>
        private static bool HintShown(App app)
        {
            return App.Run(() =>
            {
                app.Form.Refresh();
                Bitmap page = Common.Instance.PaintBitmap;
                // The colour must match SystemColors.Highlight exactly, somewhere in rows 36 to 89
                // and columns 8 to 199 of the painted page.
                int hint = SystemColors.Highlight.ToArgb();
                for (int y = 36; y < 90; y++)
                    for (int x = 8; x < 200; x++)
                        if (page.GetPixel(x, y).ToArgb() == hint)
                            return true;
                return false;
            });
        }

        [Fact]
        public void TouchAndKeysMoveBetweenListAndDetailPages()
        {
            // Forty names, r10.wav to r49.wav, make a list long enough to scroll.
            string[] names = Enumerable.Range(10, 40).Select(i => "r" + i + ".wav").ToArray();
            string folder = App.NewFolder(names);
            using (App app = new App(folder))
            {
                string second = app.Rows()[1];
                app.TapRow(1);
                Assert.Equal(second, ((DetailDialog)app.Top).audioFile.Name);

                // A back swipe returns to the list, reloaded.
                App.Wav(Path.Combine(folder, "new.wav"), 8000, 16, 1);
                // A drag from x 20 to x 160 at the same height is the back swipe. The file written
                // just before must appear, which shows the list was read again.
                app.Touch(new Point(20, 100), new Point(90, 100), new Point(160, 100));
                Assert.IsType<AudioDialog>(app.Top);
                Assert.Contains("new.wav", app.Rows());

                app.TapRow(0);
                app.Key(Keys.Back);
                Assert.IsType<AudioDialog>(app.Top);

                // The tap selected row 0: Down, Down, Up selects row 1, and Enter opens it.
                second = app.Rows()[1];
                app.Key(Keys.Down);
                app.Key(Keys.Down);
                app.Key(Keys.Up);
                app.Key(Keys.Enter);
                Assert.Equal(second, ((DetailDialog)app.Top).audioFile.Name);
                app.Key(Keys.Back);

                // Back on the list page leaves it on top, and the program goes on.
                app.Key(Keys.Back);
                Assert.IsType<AudioDialog>(app.Top);
                Assert.False(App.Run(() => app.Form.IsDisposed));

                // An upward drag of 140 pixels scrolls the list, leaving ScrollTop below zero, and
                // opens no row.
                app.Touch(new Point(100, 200), new Point(100, 180), new Point(100, 120), new Point(100, 60));
                ScrollList list = App.Run(() => (ScrollList)typeof(AudioDialog).GetField("scrollList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(app.Top));
                Assert.True(App.Run(() => list.ScrollTop) < 0);
                Assert.IsType<AudioDialog>(app.Top);

                // A fling coasts on over the paints, and a press with a drag stops it.
                app.Fling(new Point(100, 150), new Point(100, 144));
                // The fling's last move is 6 pixels up; with no further input, one more paint must
                // lower ScrollTop again.
                Assert.True(App.Run(() => { int top = list.ScrollTop; app.Form.Refresh(); return list.ScrollTop < top; }));
                app.Touch(new Point(100, 100), new Point(100, 110));
                int stopped = App.Run(() => list.ScrollTop);
                System.Threading.Thread.Sleep(300);
                // After the stopping press, waiting 300 ms and repainting leave ScrollTop where it
                // was.
                Assert.Equal(stopped, App.Run(() => { app.Form.Refresh(); return list.ScrollTop; }));
            }
        }

        [Fact]
        public void CodecPageSetsTheRecordingCodec()
        {
            using (App app = new App(App.NewFolder()))
            {
                app.Menu("menuItemAudioCodec");
                Assert.IsType<CodecDialog>(app.Top);
                // While the codec page is up, the About menu item reads Back and returns to the
                // list, after which it reads About again.
                Assert.Equal("Back", app.Get<MenuItem>("menuItemAbout").Text);
                app.Menu("menuItemAbout");
                Assert.IsType<AudioDialog>(app.Top);
                Assert.Equal("About", app.Get<MenuItem>("menuItemAbout").Text);

                app.Menu("menuItemAudioCodec");
                // Row 4 of the codec page is WAV_MEDIUM, and picking it closes the page.
                app.TapRow(4);
                Assert.IsType<AudioDialog>(app.Top);
                Assert.Equal("WAV_MEDIUM", app.Get<string>("currentAudioCodec"));

                // The codec reaches the recording: 11025 Hz, 16 bits, mono.
                app.Click("btnRec");
                System.Threading.Thread.Sleep(300);
                app.Click("btnStop");
                App.WaitFor(() => app.Top is DetailDialog);
                // The first recording in a new folder is named Record001.wav.
                WaveFormat2Check(Path.Combine(app.Folder, "Record001.wav"), 11025, 16);
            }
        }

        /// <summary>
        /// Reads the WAV header of the file at path and checks it is mono with the given sample
        /// rate and bit depth.
        /// </summary>
        internal static void WaveFormat2Check(string path, int rate, int bits)
        {
            MP3Enc.WaveHeaderReader header = new MP3Enc.WaveHeaderReader(path);
            Assert.Equal(1, header.channels);
            Assert.Equal(rate, header.samplerate);
            Assert.Equal(bits, header.BitsPerSample);
        }
    }
}
