/*
 * Checks the detail page that a tapped row opens. For a WAV file it reads the length and byte rate
 * from the format header. For an MP3 file it finds the first real frame after an ID3v2 tag, and it
 * gives no header when the file has no frame at all.
 */
using System.IO;
using Sample;
using Xunit;

namespace DalveRix.Tests
{
    public class DetailTests
    {
        [Fact]
        public void WavDetailShowsLengthAndSize()
        {
            string folder = App.NewFolder();
            App.Wav(Path.Combine(folder, "tone.wav"), 22050, 16, 3);
            using (App app = new App(folder))
            {
                app.TapRow(0);
                DetailDialog detail = (DetailDialog)app.Top;
                Assert.Equal(3, App.Run(() => detail.WavFormatLength));
                Assert.Equal(22050 * 2, App.Run(() => detail.WavFormat.nAvgBytesPerSec));
                // The file holds 3 s at 44100 bytes per second (22050 Hz, 16-bit mono), which is
                // 132300 data bytes, and with the header this integer-divides by 1024 to 129.
                Assert.Equal(129, detail.audioFile.Length / 1024);
            }
        }

        [Fact]
        public void Mp3DetailReadsTheFirstFrameAfterTheId3Tag()
        {
            string folder = App.NewFolder();
            // An ID3v2 tag of 100 bytes whose padding looks like a 32 kbit/s frame, then an MPEG 1
            // Layer III frame of 128 kbit/s at 44100 Hz and 5 seconds of data in all.
            byte[] mp3 = new byte[110 + 80000];
            // The tag size 100 sits in the last of the four size bytes, so the tag ends at 10 +
            // 100 = 110, where the real frame is written. 80000 bytes at 128 kbit/s (16000 bytes
            // per second) give the 5 s expected below.
            new byte[] { (byte)'I', (byte)'D', (byte)'3', 3, 0, 0, 0, 0, 0, 100, 0xFF, 0xFB, 0x10, 0x40 }.CopyTo(mp3, 0);
            new byte[] { 0xFF, 0xFB, 0x90, 0x40 }.CopyTo(mp3, 110);
            File.WriteAllBytes(Path.Combine(folder, "mpeg1.mp3"), mp3);
            File.WriteAllText(Path.Combine(folder, "text.mp3"), "no audio here");
            using (App app = new App(folder))
            {
                app.TapRow(app.RowOf("mpeg1.mp3"));
                DetailDialog detail = (DetailDialog)app.Top;
                Assert.Equal("00:00:05", detail.MP3Header.strLengthFormatted);
                Assert.Equal(mp3.Length, detail.MP3Header.lngFileSize);

                app.Key(System.Windows.Forms.Keys.Back);
                app.TapRow(app.RowOf("text.mp3"));
                // A file with no frame sync in it yields a null header rather than an error.
                Assert.Null(((DetailDialog)app.Top).MP3Header);
            }
        }
    }
}
