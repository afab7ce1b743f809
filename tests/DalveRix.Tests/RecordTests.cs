/*
 * Exercises recording, playback and volume on the main form through its buttons and menu items. It
 * then checks the static recording flags, the files written and the settings store. Recordings are
 * timed with Thread.Sleep, so durations are checked within ranges. Stopping a recording opens the
 * detail page for the new file. Settings written on exit or close are read back by the next App
 * started on the same folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DalveRix.MP3Enc;
using Sample;
using SolbeVio.Tiers;
using TouchUI;
using Xunit;

namespace DalveRix.Tests
{
    public class RecordTests
    {
        [Fact]
        public void RecordWavWithPause()
        {
            using (App app = new App(App.NewFolder()))
            {
                app.Menu("menuItemCodecWav");
                app.Click("btnRec");
                // The name shows as soon as recording starts, numbered from 001 in a new folder.
                Assert.Equal("Record001.wav", app.Get<Label>("labelAudioName").Text);
                Thread.Sleep(1200);
                // The second press pauses recording and the third resumes the same file.
                app.Click("btnRec");
                Assert.True(frmDictaphone.bPaused);
                Thread.Sleep(1000);
                app.Click("btnRec");
                Thread.Sleep(1000);
                app.Click("btnStop");
                Assert.False(frmDictaphone.bRecording);

                App.WaitFor(() => app.Top is DetailDialog);
                string path = Path.Combine(app.Folder, "Record001.wav");
                Assert.Equal(path, ((DetailDialog)app.Top).audioFile.FullName);
                PagesTests.WaveFormat2Check(path, 22050, 16);
                // 2.2 s recorded; the pause is left out.
                double seconds = (new FileInfo(path).Length - 44) / (22050 * 2.0);
                // The range 2.0 to 2.6 allows for timing slack around 1.2 s + 1.0 s. A recording
                // that kept the 1 s pause would come near 3.2 s.
                Assert.InRange(seconds, 2.0, 2.6);
                // The detail page gives whole seconds, so about 2.2 s reads as 2.
                Assert.Equal(2, App.Run(() => ((DetailDialog)app.Top).WavFormatLength));

                app.Key(Keys.Back);
                Assert.Equal(new[] { "Record001.wav" }, app.Rows());
            }
        }

        [Fact]
        public void RecordMp3()
        {
            using (App app = new App(App.NewFolder()))
            {
                // With no codec chosen the recording is MP3, and 2.3 s shows as 00:00:02.
                app.Click("btnRec");
                Thread.Sleep(2300);
                app.Click("btnStop");
                App.WaitFor(() => app.Top is DetailDialog);
                MP3HeaderReader header = ((DetailDialog)app.Top).MP3Header;
                Assert.Equal("00:00:02", header.strLengthFormatted);
                Assert.Equal(Path.Combine(app.Folder, "Record001.mp3"), ((DetailDialog)app.Top).audioFile.FullName);
            }
        }

        [Fact]
        public void TrialStopsRecordingAt15Seconds()
        {
            using (App app = new App(App.NewFolder()))
            {
                Assert.Equal(RunTypes.Trial, frmDictaphone.AppRunType);
                Stopwatch watch = Stopwatch.StartNew();
                app.Click("btnRec");
                // Stop is never pressed, so recording must end by itself, and the wait is given
                // the longer limit of 20000. The elapsed time must fall between 14 and 16 s, and
                // the stored MP3 length between 14 and 15 s.
                App.WaitFor(() => !frmDictaphone.bRecording, 20000);
                Assert.InRange(watch.Elapsed.TotalSeconds, 14, 16);
                App.WaitFor(() => app.Top is DetailDialog);
                Assert.InRange(((DetailDialog)app.Top).MP3Header.intLength, 14, 15);
            }
        }

        [Fact]
        public void PlayShowsProgressUntilStop()
        {
            string folder = App.NewFolder();
            App.Wav(Path.Combine(folder, "three.wav"), 8000, 16, 3);
            using (App app = new App(folder))
            {
                ProgressBar bar = app.Get<ProgressBar>("progressBarPlayer");
                // No row is selected yet: Play does nothing.
                app.Click("btnPlay");
                Assert.False(App.Run(() => bar.Visible));

                // Down selects the only row, so Play now starts three.wav with a bar whose maximum
                // is its length of 3 s.
                app.Key(Keys.Down);
                app.Click("btnPlay");
                Assert.True(App.Run(() => bar.Visible));
                Assert.Equal(3, App.Run(() => bar.Maximum));
                Assert.Equal("three.wav", app.Get<Label>("labelAudioName").Text);
                // Waits until at least one second has played and the length label reads 00:01.
                App.WaitFor(() => bar.Value >= 1 && app.Get<Label>("labelAudioLength").Text == "00:01");

                app.Click("btnStop");
                App.WaitFor(() => !bar.Visible);
                // Stop hides the bar and clears both the length and the name labels.
                Assert.Equal("", app.Get<Label>("labelAudioLength").Text);
                Assert.Equal("", app.Get<Label>("labelAudioName").Text);

                // While recording, Play does nothing.
                app.Click("btnRec");
                app.Click("btnPlay");
                Assert.False(App.Run(() => bar.Visible));
                app.Click("btnStop");
            }
            // A file whose header is cut short is not played, and the error is shown.
            folder = App.NewFolder();
            // Sixteen zero bytes are too short for the 44-byte WAV header.
            File.WriteAllBytes(Path.Combine(folder, "cut.wav"), new byte[16]);
            using (App app = new App(folder))
            {
                ProgressBar bar = app.Get<ProgressBar>("progressBarPlayer");
                app.Key(Keys.Down);
                // Play is clicked through ClickLater, and the test then closes the ERROR box that
                // the click raises; the bar never shows.
                app.ClickLater("btnPlay");
                Assert.Equal("ERROR", App.CloseMessageBox());
                Assert.False(App.Run(() => bar.Visible));
            }
        }

        [Fact]
        public void VolumeStepsThroughTheLevels()
        {
            using (App app = new App(App.NewFolder()))
            {
                Label label = app.Get<Label>("labelVolume");
                // Levels step by 20% from 0 to 100, so six presses reach the top from any starting
                // level, and any extra press changes nothing.
                for (int i = 0; i < 6; i++)
                    app.Click("btnVolPlus");
                Assert.Equal(Volumes.VERY_HIGH, VolumeControl.Volume);
                Assert.Equal("vol: 100%", label.Text);
                app.Click("btnVolMinus");
                Assert.Equal(Volumes.HIGH, VolumeControl.Volume);
                Assert.Equal("vol: 80%", label.Text);
                for (int i = 0; i < 6; i++)
                    app.Click("btnVolMinus");
                // Six presses down from 80% pass 0% and stay at OFF.
                Assert.Equal(Volumes.OFF, VolumeControl.Volume);
                Assert.Equal("vol: 0%", label.Text);
                app.Click("btnVolPlus");
                Assert.Equal("vol: 20%", label.Text);
            }
        }

        [Fact]
        public void SettingsAreSavedOnExitAndReadOnTheNextStart()
        {
            string folder = App.NewFolder();
            using (App app = new App(folder))
            {
                app.Menu("menuItemCodecWav");
                app.Click("btnRec");
                app.Click("btnStop");
                App.WaitFor(() => app.Top is DetailDialog);
                // Exit disposes the form and writes the folder, the recording count and the codec
                // to the settings.
                app.Menu("menuItemExit");
                Assert.True(app.Form.IsDisposed);
            }
            Assert.Equal(folder, App.Settings.GetValue("AudioFileSavePath"));
            Assert.Equal(1, App.Settings.GetValue("AudioCount"));
            Assert.Equal("WAV", App.Settings.GetValue("AudioCodec"));

            frmDictaphone last;
            using (App app = new App(folder))
            {
                // The next start reads the codec back and checks its menu item. It also numbers
                // the next recording 002 from the stored count.
                Assert.Equal("WAV", app.Get<string>("currentAudioCodec"));
                Assert.True(app.Get<MenuItem>("menuItemCodecWav").Checked);
                app.Click("btnRec");
                app.Click("btnStop");
                App.WaitFor(() => app.Top is DetailDialog);
                Assert.Equal("Record002.wav", ((DetailDialog)app.Top).audioFile.Name);
                last = app.Form;
                // Switching to MP3 and then closing the window must store MP3 and a count of 2.
                app.Menu("menuItemCodecMP3");
                // Closing the window saves too.
                App.Run(() => app.Form.Close());
                Assert.True(app.Form.IsDisposed);
            }
            Assert.Equal("MP3", App.Settings.GetValue("AudioCodec"));
            Assert.Equal(2, App.Settings.GetValue("AudioCount"));

            // A reset leaves an empty folder, which stands for the root on the next start.
            App.Run(() => last.ResetRegistrySettings());
            // The reset is called on the second run's form after it was closed. The third start
            // then shows the full path of the root as its title and keeps MP3 as the codec.
            using (App app = new App(folder))
            {
                Assert.Equal(Path.GetFullPath("\\"), app.Top.Text);
                Assert.Equal("MP3", app.Get<string>("currentAudioCodec"));
            }
        }
    }
}
