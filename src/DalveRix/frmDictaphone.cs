/*
 * Runs a dictaphone window. It records MP3 or WAV files through the DictCapture recorder handle,
 * plays them through a Windows Media Player COM object, and shows the saved files as a stack of
 * touch pages that the form draws itself. The file list sits at the bottom of dialogStack. Picking
 * a file pushes a detail page, and Back, Delete, Rename or a new recording pop or replace that
 * page, each change sliding across in OnPaint as the 50 ms timer repaints. Worker threads poll the
 * recording time and the playback position every 500 ms and pass updates to the UI thread through
 * Invoke, steered by the bRecording, bPaused, bPlaying and bExited flags. The save folder, file
 * counter and codec are read from the registry in the constructor and written back when the form
 * closes.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;
using System.Text;
using System.Threading;
using Microsoft.WindowsMobile.Status;
using TouchUI;
using DalveRix.TouchUI;
using DalveRix.WaveAudio;
using DalveRix.MP3Enc;
using WMPLib;
using Sample;
using SolbeVio.Tiers;
using System.IO;
using DalveRix.Properties;
using System.Linq;
using Microsoft.Win32;

namespace DalveRix {
    public partial class frmDictaphone : Form {

        /// <summary>
        /// InitializeComponent must run first, because LoadRegistrySettings calls the codec menu
        /// handlers, which set Checked on menu items the designer code creates.
        /// </summary>
        public frmDictaphone() {
            InitializeComponent();

            LoadRegistrySettings();

            //setting record button
            btnRec.BackgroundImage = Resources.recorder_rec_48;
            // Btn_Click tells the three buttons apart only by these Tag strings, so a Tag changed
            // here must change there too.
            btnRec.Tag = "recording";
            btnPlay.BackgroundImage = Resources.recorder_play_48;
            btnPlay.Tag = "playing";
            btnStop.BackgroundImage = Resources.recorder_stop_48;
            btnStop.Tag = "stop";
            progressBarPlayer.Visible = false;

            btnDelete.BackgroundImage = Resources.Delete_48_0;
            btnDelete.Text = "Delete this file";
            btnDelete.Dock = DockStyle.Bottom;

            btnVolMinus.BackgroundImage = Resources.Audio_Volume_Minus_48;
            btnVolPlus.BackgroundImage = Resources.Audio_Volume_Plus_48;
            // The label shows the current level in 20% steps, from OFF at 0% to VERY_HIGH at 100%,
            // the same mapping the volume buttons use. A level outside these six cases leaves the
            // label as designed.
            switch (VolumeControl.Volume) {
                case Volumes.OFF:
                    labelVolume.Text = "vol: 0%";
                    break;
                case Volumes.LOW:
                    labelVolume.Text = "vol: 20%";
                    break;
                case Volumes.NORMAL:
                    labelVolume.Text = "vol: 40%";
                    break;
                case Volumes.MEDIUM:
                    labelVolume.Text = "vol: 60%";
                    break;
                case Volumes.HIGH:
                    labelVolume.Text = "vol: 80%";
                    break;
                case Volumes.VERY_HIGH:
                    labelVolume.Text = "vol: 100%";
                    break;
            }
        }
        /// <summary>
        /// Recording state is static and shared between the UI thread and the Thread_RecordingTimer
        /// worker. Stop clears the first four values together.
        /// </summary>
        public static Boolean bRecording = false;
        public static Boolean bPaused = false;
        public static Int32 iRecordingSec = 0;
        public static Int32 iPausedSec = 0;
        /// <summary>
        /// dtStartRecording is set when recording starts and dtPauseRecording at each pause. The
        /// timer worker measures both against DateTime.Now.
        /// </summary>
        public static DateTime dtStartRecording = new DateTime();
        public static DateTime dtPauseRecording = new DateTime();

        private String currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
        private String currentAudioFilesPath = String.Empty;
        private String currentAudioCodec = String.Empty;
        private String currentPlayFilePath = String.Empty;
        IntPtr m_lgf = IntPtr.Zero;

        /// <summary>
        /// COM player shared by PlayFile, the Stop button and Thread_PlayFile for every playback.
        /// </summary>
        WindowsMediaPlayer player = new WindowsMediaPlayerClass();
        Queue<byte[]> MP3Data = new Queue<byte[]>();
        /// <summary>
        /// Recorder handle from dict_capture_init in Load. Every record, pause, resume and stop
        /// call passes it, so none of them may run before Load.
        /// </summary>
        IntPtr m_recorder = IntPtr.Zero;
        /// <summary>
        /// Starts as Trial. LoadRegistrySettings can raise it to Full, the About dialog can set it
        /// either way, and in Trial mode recordings stop at 15 seconds.
        /// </summary>
        public static RunTypes AppRunType = RunTypes.Trial;
        /// <summary>
        /// When the window closes by any path other than Exit, the Exit routine runs first so
        /// playback stops and the player is released. The settings are saved in both cases.
        /// </summary>
        private void frmDictaphone_Closing(object sender, CancelEventArgs e) {
            if (!bExited) {
                menuItemExit_Click(null, new EventArgs());
            }
            SaveRegistrySettings();
        }

        private void frmDictaphone_Load(object sender, EventArgs e) {
            // The pages are sized from the screen, so the window fills it, as on the device.
            this.Bounds = Screen.PrimaryScreen.WorkingArea;
            using (Graphics g = this.CreateGraphics()) {
                // Common is set up from the screen DPI before any page is built, since every
                // dialog takes Common.Instance.ScreenFactor.
                Common.Instance.Init(g.DpiX, Screen.PrimaryScreen.Bounds);
            }
            Common.Instance.ClientRectangle = Screen.PrimaryScreen.WorkingArea;
            m_recorder = DictCapture.dict_capture_init();

            // The file list is the bottom page of the stack and stays there. Its height leaves
            // room for panelRec below it, and selecting a row goes to dialogSelected.
            AudioDialog audioDialog = new AudioDialog(Common.Instance.ScreenFactor, new Rectangle(0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height - panelRec.Height));
            audioDialog.Selected += new EventHandler(dialogSelected);
            dialogStack = new List<Dialog>();
            dialogStack.Add(audioDialog);

            // At 50 ms the timer repaints about 20 times a second, and each repaint moves a
            // running slide one step.
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += new EventHandler(timer_Tick);
            // loaded must be true before navigate and before any paint, because OnPaint, Resize
            // and the activation handlers ignore the form until then.
            loaded = true;
            // navigate fills the list from the storage folder.
            navigate();
            timer.Enabled = true;
        }

        /// <summary>
        /// Rec, Play and Stop, told apart by their Tag.
        /// </summary>
        private void Btn_Click(object sender, EventArgs e) {
            switch (((PictureButton)sender).Tag.ToString()) {
                case "recording":
                    // The first Rec press starts recording. Later presses alternate pause and
                    // resume, and dtPauseRecording marks each pause for the elapsed-time display.
                    if (!bRecording) {
                        StartRecording();
                    } else if (!bPaused) {
                        DictCapture.dict_record_pause(m_recorder);
                        dtPauseRecording = DateTime.Now;
                        bPaused = true;
                    } else {
                        DictCapture.dict_record_resume(m_recorder);
                        bPaused = false;
                    }
                    break;
                case "playing":
                    // Play is ignored while recording or while a file is already playing.
                    if (!bRecording && !bPlaying) {
                        PlayFile();
                    }
                    break;
                case "stop":
                    // Stop ends a recording in preference to playback. Clearing bRecording lets
                    // the timer worker leave its loop, and Thread_TouchUI then shows the new
                    // file's detail page.
                    if (bRecording) {
                        DictCapture.dict_record_stop(m_recorder);
                        bRecording = false;
                        bPaused = false;
                        iRecordingSec = 0;
                        iPausedSec = 0;
                        new Thread(Thread_TouchUI) { IsBackground = true }.Start();
                    } else if (bPlaying) {
                        player.controls.stop();
                        bPlaying = false;
                    }
                    break;
            }
        }

        private void StartRecording() {
            // The codec's rows on the codec page give the kind and the format; "MP3" and "WAV" are
            // the menu's codecs.
            Boolean wav = currentAudioCodec.ToUpper().StartsWith("WAV");
            // The counter rises before the name is built and is saved on close, so numbering
            // carries across runs. A stored count of 6 gives Record007, and past 999 the name
            // grows to four digits.
            currentAudioCount++;
            FileMP3 = Path.Combine(currentAudioFilesPath, String.Format("Record{0:000}.{1}", currentAudioCount, wav ? "wav" : "mp3"));
            // WAV is always mono. WAV_MEDIUM records at 11025 Hz and every other WAV codec at
            // 22050 Hz. WAV_LOW uses 8 bits and the rest use 16, so plain "WAV" gives 22050 Hz at
            // 16 bits.
            if (wav) {
                DictCapture.dict_record_start_pcm(m_recorder, new StringBuilder(FileMP3),
                    currentAudioCodec == AudioCodec.WAV_MEDIUM.ToString() ? DictCapture.SamplesPerSecType.SAMPLES_11025 : DictCapture.SamplesPerSecType.SAMPLES_22050,
                    DictCapture.ChannelType.CHANNEL_SINGLE,
                    currentAudioCodec == AudioCodec.WAV_LOW.ToString() ? DictCapture.BitsPerSampleType.BITS_8 : DictCapture.BitsPerSampleType.BITS_16);
            } else {
                DictCapture.dict_record_start_mp3(m_recorder, new StringBuilder(FileMP3));
            }
            // The start time is taken after the recorder call. The timer worker, started last,
            // reads it with bRecording already true.
            dtStartRecording = DateTime.Now;
            bRecording = true;
            labelAudioName.Text = Path.GetFileName(FileMP3);
            new Thread(Thread_RecordingTimer) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Plays the detail page's file, or the list's selected row.
        /// </summary>
        private void PlayFile() {
            // The path is cleared first, so a page with no file or a list with no selected row
            // plays nothing.
            currentPlayFilePath = String.Empty;
            if (dialogStack.Last() is DetailDialog) {
                currentPlayFilePath = ((DetailDialog)dialogStack.Last()).audioFile.FullName;
            } else if (dialogStack.Last() is AudioDialog && ((AudioDialog)dialogStack.Last()).SelectedLine > -1) {
                currentPlayFilePath = ((AudioDialog)dialogStack.Last()).GetSelectedItem().Tag.ToString();
            }
            if (String.IsNullOrEmpty(currentPlayFilePath)) {
                return;
            }
            try {
                // The extension, in any case, picks the header reader: .wav goes to
                // WaveHeaderReader and any other file is read as MP3. The reader's length becomes
                // the progress bar maximum that Thread_PlayFile clamps against.
                if (currentPlayFilePath.ToLower().EndsWith(".wav")) {
                    progressBarPlayer.Maximum = new WaveHeaderReader(currentPlayFilePath).LengthInSeconds;
                } else {
                    MP3HeaderReader mp3hdr = new MP3HeaderReader();
                    mp3hdr.ReadMP3Information(currentPlayFilePath);
                    progressBarPlayer.Maximum = mp3hdr.intLength;
                }
            } catch (Exception ex) {
                // A file whose header cannot be read is not played, and the error is shown.
                MessageBox.Show(ex.Message, "ERROR");
                return;
            }
            progressBarPlayer.Value = 0;
            progressBarPlayer.Visible = true;
            // bPlaying is set only after play starts, and Thread_PlayFile loops while it stays
            // true.
            player.URL = currentPlayFilePath;
            player.controls.play();
            labelAudioName.Text = Path.GetFileName(currentPlayFilePath);
            bPlaying = true;
            new Thread(Thread_PlayFile) { IsBackground = true }.Start();
        }

        private void LoadRegistrySettings() {
            RegistryKey reg = Registry.LocalMachine.CreateSubKey(@"Software\DalveRix");
            // CreateSubKey opens the key or creates it, and each value falls back to a default
            // when it is absent.
            currentAudioFilesPath = reg.GetValue("AudioFileSavePath", "\\").ToString();
            // An empty path, as a reset leaves it, stands for the default root too.
            if (String.IsNullOrEmpty(currentAudioFilesPath)) {
                currentAudioFilesPath = "\\";
            }
            // The full path of the device's root "\\" is this machine's root, whose files then list
            // as plain paths.
            currentAudioFilesPath = Path.GetFullPath(currentAudioFilesPath);
            // AudioCount is read as an Int32, matching the DWord that SaveRegistrySettings writes.
            currentAudioCount = (Int32)reg.GetValue("AudioCount", 0);
            currentAudioCodec = reg.GetValue("AudioCodec", "mp3").ToString();
            // The stored codec is matched without regard to case. Anything other than mp3 or wav,
            // including the empty value a reset writes, falls back to MP3. The menu handler then
            // overwrites the field with "MP3" or "WAV", so those are the forms saved on close.
            switch (currentAudioCodec.ToLower()) {
                case "mp3":
                    currentAudioCodec = "mp3";
                    menuItemCodecMP3_Click(null, new EventArgs());
                    break;
                case "wav":
                    currentAudioCodec = "wav";
                    menuItemCodecWav_Click(null, new EventArgs());
                    break;
                default:
                    currentAudioCodec = "mp3";
                    menuItemCodecMP3_Click(null, new EventArgs());
                    break;
            }
            // The save folder is created if it is missing, so recording and listing can assume it
            // exists.
            if (!Directory.Exists(currentAudioFilesPath)) {
                Directory.CreateDirectory(currentAudioFilesPath);
            }
            
            // A code is checked only when it is non-empty, together with the device owner name. A
            // result of 0 sets the run type to Full, and any other result leaves it unchanged.
            String code = reg.GetValue("code", "").ToString();
            if (!String.IsNullOrEmpty(code)) {
                String owner = SystemState.OwnerName;
                if (DictCapture.dict_checktype(new StringBuilder(code), new StringBuilder(owner)) == 0) {
                    AppRunType = RunTypes.Full;
                }
            }
            reg.Close();
        }
        public void SaveRegistrySettings() {
            // Pending window messages are processed before the registry is written.
            Application.DoEvents();
            RegistryKey reg = Registry.LocalMachine.CreateSubKey(@"Software\DalveRix");
            // The three values written here are the ones LoadRegistrySettings reads at the next
            // start.
            reg.SetValue("AudioFileSavePath", currentAudioFilesPath, RegistryValueKind.String);
            reg.SetValue("AudioCount", currentAudioCount, RegistryValueKind.DWord);
            reg.SetValue("AudioCodec", currentAudioCodec, RegistryValueKind.String);
            reg.Close();
        }
        public void ResetRegistrySettings() {
            RegistryKey reg = Registry.LocalMachine.CreateSubKey(@"Software\DalveRix");
            // An empty path and codec and a zero count read back at the next start as the default
            // root folder, MP3, and Record001 for the next file.
            reg.SetValue("AudioFileSavePath", String.Empty, RegistryValueKind.String);
            reg.SetValue("AudioCount", 0, RegistryValueKind.DWord);
            reg.SetValue("AudioCodec", String.Empty, RegistryValueKind.String);
            reg.Close();
        }

        void OnWIM_PCM_DATA(IntPtr data, Int32 size) { }

        /// <summary>
        /// The work runs on the UI thread through Invoke. A detail page already on top is popped
        /// first, so the new recording's page replaces it instead of stacking. The page shown is
        /// for FileMP3, the file just recorded.
        /// </summary>
        private void Thread_TouchUI() {
            this.Invoke(new EventHandler(delegate {
                if (dialogStack.Last() is DetailDialog) {
                    this.navigateBack();
                }
                DetailDialog detailDialog = new DetailDialog(Common.Instance.ScreenFactor, new Rectangle(0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height - panelRec.Height), this.FileMP3);
                detailDialog.OnNavigateBack += new delegate_NavigateBack(detailDialog_OnNavigateBack);
                this.dialogStack.Add(detailDialog);
                navigateForward();
            }));
        }
        private void Thread_PlayFile() {
            if (!String.IsNullOrEmpty(currentPlayFilePath)) {
                while (this.bPlaying) {
                    // The position is read on the worker, then the bar and time label are set on
                    // the UI thread.
                    int position = Convert.ToInt32(player.controls.currentPosition);
                    this.Invoke(new EventHandler(delegate {
                        // Once Exit has ended the playback, player may be gone.
                        if (bPlaying && progressBarPlayer.Visible) {
                            // At or past the maximum, the bar is pinned full and the time label
                            // keeps its last text. A header length shorter than the stream
                            // therefore cannot push Value past Maximum.
                            if (position < progressBarPlayer.Maximum) {
                                progressBarPlayer.Value = position;
                                labelAudioLength.Text = player.controls.currentPositionString;
                            } else {
                                progressBarPlayer.Value = progressBarPlayer.Maximum;
                            }
                        }
                    }));
                    // The position is polled twice a second. The loop ends only when bPlaying is
                    // cleared, which the Stop button and Exit do in the code shown.
                    Thread.Sleep(500);
                }
                // When playback ends, the player labels are reset on the UI thread, unless the form
                // has been closed.
                if (!bExited) {
                    this.Invoke(new EventHandler(PlayerStopped));
                }
            }
        }
        private void Thread_RecordingTimer() {
            while (bRecording) {
                // Elapsed time counts from the start and includes paused time. While paused,
                // iPausedSec is the number of seconds since the latest pause, and it is
                // subtracted. Example: started 90 s ago and paused 30 s ago gives 90 - 30 = 60,
                // shown as 00:01:00.
                TimeSpan ts = (DateTime.Now.Subtract(frmDictaphone.dtStartRecording));
                frmDictaphone.iRecordingSec = Convert.ToInt32(ts.TotalSeconds);
                if (frmDictaphone.bPaused) {
                    frmDictaphone.iPausedSec = Convert.ToInt32((DateTime.Now.Subtract(frmDictaphone.dtPauseRecording)).TotalSeconds);
                }
                ts = new TimeSpan(0, 0, frmDictaphone.iRecordingSec - frmDictaphone.iPausedSec);

                this.Invoke(new EventHandler(delegate(object sender, EventArgs e) {
                    labelAudioLength.Text = String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
                    // In Trial mode, recording is stopped through the Stop button path when the
                    // rounded elapsed seconds, paused time included, equal 15.
                    if (frmDictaphone.AppRunType == RunTypes.Trial && frmDictaphone.iRecordingSec == 15) {
                        Btn_Click(btnStop, e);
                    }
                }));
                Thread.Sleep(500);
            }
        }
        private void timer_Tick(object sender, EventArgs e) {
            // Tools is enabled again once a recording has ended while its detail page is open,
            // since navigate disabled it during recording.
            if (!frmDictaphone.bRecording && dialogStack.Last() is DetailDialog) {
                menuItemTools.Enabled = true;
            }
            // Each tick repaints the whole form, which also advances any running slide.
            this.Refresh();
        }
        private void MainForm_Activated(object sender, EventArgs e) {
            // The timer exists only after Load, so it is touched only once loaded is set.
            if (loaded) {
                timer.Enabled = true;
            }
        }
        private void MainForm_Deactivate(object sender, EventArgs e) {
            if (loaded) {
                timer.Enabled = false;
            }
        }

        #region UI

        /// <summary>
        /// The top page draws through Common.Instance.PaintGraphics, and the form copies
        /// Common.Instance.PaintBitmap to the area above panelRec.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            if (!loaded) {
                return;
            }
            this.dialogStack.Last().Paint(Common.Instance.PaintGraphics);
            Rectangle detailRect = new Rectangle(0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height - this.panelRec.Height);
            // During a slide, the old page copied into PaintCopyBitmap is drawn one width away
            // from the new page, on the side given by the sign of animationLeft. Each paint moves
            // both pages by animationOffset, a quarter of the width, and a remainder smaller than
            // one step snaps to 0. With a width of 250, frames are drawn at 250, 188, 126 and 64,
            // and the next value, 2, becomes 0.
            if (this.animationLeft != 0) {
                e.Graphics.DrawImage(
                Common.Instance.PaintCopyBitmap,
                    new Rectangle((animationLeft - (detailRect.Width * animationLeft.CompareTo(0))), 0,
                        detailRect.Width, detailRect.Height),
                    detailRect,
                    GraphicsUnit.Pixel);
                e.Graphics.DrawImage(
                    Common.Instance.PaintBitmap,
                     new Rectangle(animationLeft, 0,
                        detailRect.Width, detailRect.Height),
                     detailRect,
                     GraphicsUnit.Pixel);
                this.animationLeft = animationLeft - animationOffset;
                if ((Math.Abs(animationLeft) < Math.Abs(animationOffset))) {
                    animationLeft = 0;
                }
            } else {
                e.Graphics.DrawImage(
                    Common.Instance.PaintBitmap,
                     detailRect,
                     detailRect,
                     GraphicsUnit.Pixel);
            }
        }
        /// <summary>
        /// Left empty so the base class does not clear the background before OnPaint covers it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) {
        }
        /// <summary>
        /// On the codec page, a choice sets currentAudioCodec to the row's title and returns to the
        /// page below. On any other page, the choice moves forward.
        /// </summary>
        private void dialogSelected(object sender, EventArgs e) {
            this.Refresh();
            if (dialogStack.Last() is CodecDialog) {
                CodecDialog codecDialog = (CodecDialog)dialogStack.Last();
                DialogListItem item = codecDialog.GetSelectedItem();
                currentAudioCodec = item.Title;
                navigateBack();
            } else {
                navigateForward();
            }
        }

        private void MainForm_MouseDown(object sender, MouseEventArgs e) {
            this.dialogStack.Last().MouseDown(new Point(e.X, e.Y));
        }
        private void MainForm_MouseMove(object sender, MouseEventArgs e) {
            this.dialogStack.Last().MouseMove(new Point(e.X, e.Y));
        }
        private void MainForm_MouseUp(object sender, MouseEventArgs e) {
            this.dialogStack.Last().MouseUp(new Point(e.X, e.Y));
        }

        /// <summary>
        /// The current frame is copied to PaintCopyBitmap before the stack changes, so the slide
        /// has the old page to move out. A detail page is pushed only from the file list, for the
        /// path kept in the selected row's Tag. Callers that push a page themselves, as the codec
        /// menu does, get only the slide. The timer stays off while the stack changes.
        /// </summary>
        private void navigateForward() {
            this.timer.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;
            Common.Instance.PaintCopyGraphics.DrawImage(Common.Instance.PaintBitmap, 0, 0);
            if (dialogStack.Last() is AudioDialog) {
                AudioDialog audioDialog = (AudioDialog)dialogStack.Last();
                DialogListItem item = audioDialog.GetSelectedItem();
                DetailDialog detailDialog = new DetailDialog(Common.Instance.ScreenFactor, Common.Instance.ClientRectangle, item.Tag.ToString());
                detailDialog.OnNavigateBack += new delegate_NavigateBack(detailDialog_OnNavigateBack);
                this.dialogStack.Add(detailDialog);
                this.navigate();
            }
            // A positive start and step slide the new page in from the right.
            this.animationOffset = Common.Instance.ClientRectangle.Width / 4;
            this.animationLeft = Common.Instance.ClientRectangle.Width;
            Cursor.Current = Cursors.Default;
            this.timer.Enabled = true;
        }

        #region detail dialog
        private void detailDialog_OnNavigateBack() {
            this.navigateBack();
        }
        /// <summary>
        /// The top page is removed, and navigate refreshes the page now showing. The negative start
        /// and step slide it in from the left. The bottom page must stay: MainForm_KeyUp checks for
        /// more than one page, and the other callers run only with a detail or codec page on top.
        /// </summary>
        private void navigateBack() {
            this.timer.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;
            Common.Instance.PaintCopyGraphics.DrawImage(Common.Instance.PaintBitmap, 0, 0);
            this.dialogStack.Remove(this.dialogStack.Last());
            this.navigate();
            this.animationOffset = -Common.Instance.ClientRectangle.Width / 4;
            this.animationLeft = -Common.Instance.ClientRectangle.Width;
            Cursor.Current = Cursors.Default;
            this.timer.Enabled = true;
        }
        #endregion

        /// <summary>
        /// Menu items are disabled first and then enabled only for a detail page while not
        /// recording. Returning to the file list reloads it from the save folder, so deletions,
        /// renames and new recordings show up.
        /// </summary>
        private void navigate() {
            menuItemTools.Enabled = false;
            menuItemDelete.Enabled = false;
            menuItemRename.Enabled = false;
            if (dialogStack.Last() is AudioDialog) {
                menuItemAbout.Text = "About";
                if (!String.IsNullOrEmpty(currentAudioFilesPath)) {
                    AudioDialog audioDialog = (AudioDialog)dialogStack.Last();
                    audioDialog.GetAudioFiles(currentAudioFilesPath, true);
                }
            }
            if (this.dialogStack.Last() is DetailDialog && !frmDictaphone.bRecording) {
                menuItemTools.Enabled = true;
                menuItemDelete.Enabled = true;
                menuItemRename.Enabled = true;
            }
            // The window title follows the top page only when Common reports a device without
            // touch.
            if (!Common.Instance.TouchDevice) {
                this.Text = this.dialogStack.Last().Text;
            }
        }

        /// <summary>
        /// dialogStack is created in Load, so pages are resized only after loaded is set. The work
        /// area is taken on every call.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e) {

            Common.Instance.ClientRectangle = Screen.PrimaryScreen.WorkingArea;
            if (loaded) {
                foreach (Dialog dialog in this.dialogStack) {
                    dialog.Resize(Common.Instance.ClientRectangle);
                }
            }
            this.Refresh();
        }

        private void MainForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
            // The Back key leaves the current page, if one lies under it. All other keys go to the top dialog.
            if (e.KeyCode == System.Windows.Forms.Keys.Back && dialogStack.Count > 1) {
                this.navigateBack();
            } else {
                dialogStack.Last().KeyUp(e);
            }
        }
        private void MainForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            dialogStack.Last().KeyDown(e);
        } 
        #endregion

        private void actionMenuItem_Click(object sender, System.EventArgs e) {
        }

        /// <summary>
        /// bExited also keeps Thread_PlayFile from invoking PlayerStopped, and keeps the Closing
        /// handler from running this routine again.
        /// </summary>
        private void menuItemExit_Click(object sender, EventArgs e) {
            bExited = true;
            // Playback ends first, so the play worker stops touching player and the form.
            bPlaying = false;
            // The COM player is released here and set to null, so nothing may touch player after
            // Exit. Only a COM object can be released.
            if (System.Runtime.InteropServices.Marshal.IsComObject(player)) {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(player);
            }
            player = null;
            GC.Collect();
            this.Close();
        }

        private void menuItemAudioFiles_Click(object sender, EventArgs e) {
            // A folder picked in frmDirectory applies to the list at once when the list is on top.
            // It is saved on close with the other settings.
            using (frmDirectory fd = new frmDirectory()) {
                if (fd.ShowDialog() == DialogResult.OK) {
                    currentAudioFilesPath = fd.selectedPath;
                    if (dialogStack.Last() is AudioDialog) {
                        AudioDialog audioDialog = (AudioDialog)dialogStack.Last();
                        audioDialog.GetAudioFiles(currentAudioFilesPath, true);
                    }
                }
            }
        }

        /// <summary>
        /// The codec page is pushed and slid in. About is relabelled Back, so menuItemAbout_Click
        /// can leave the page without a choice.
        /// </summary>
        private void menuItemAudioCodec_Click(object sender, EventArgs e) {
            CodecDialog codecDialog = new CodecDialog(Common.Instance.ScreenFactor, new Rectangle(0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height - panelRec.Height));
            codecDialog.Selected += new EventHandler(dialogSelected);
            this.dialogStack.Add(codecDialog);
            navigateForward();
            menuItemAbout.Text = "Back";
        }

        /// <summary>
        /// Both codec handlers keep exactly one menu item checked and store the codec in upper
        /// case, the form StartRecording tests.
        /// </summary>
        private void menuItemCodecMP3_Click(object sender, EventArgs e) {
            menuItemCodecWav.Checked = false;
            menuItemCodecMP3.Checked = true;
            currentAudioCodec = "MP3";
        }
        private void menuItemCodecWav_Click(object sender, EventArgs e) {
            menuItemCodecWav.Checked = true;
            menuItemCodecMP3.Checked = false;
            currentAudioCodec = "WAV";
        }

        private void menuItemAbout_Click(object sender, EventArgs e) {
            // The item's text decides its role. As Back, it leaves the codec page without changing
            // currentAudioCodec and restores the About label.
            if (menuItemAbout.Text.ToLower().Equals("back")) {
                if (dialogStack.Last() is CodecDialog) {
                    CodecDialog codecDialog = (CodecDialog)dialogStack.Last();
                    DialogListItem item = codecDialog.GetSelectedItem();
                    navigateBack();
                }
                menuItemAbout.Text = "About";
            } else if (menuItemAbout.Text.ToLower().Equals("about")) {
                // Only major and minor are shown, so version 2.3.x.x gives "2.3".
                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                string verStr = string.Format("{0}.{1}", version.Major, version.Minor);

                using (AboutRPN2 aboutScrn = new AboutRPN2("dictaphone", verStr, AppRunType)) {
                    aboutScrn.ProductImage = Resources.record;
                    aboutScrn.ProductTitle = "\r\nDictaphone v" + verStr;
                    aboutScrn.ProductCAB = "BelvaVan_Dictaphone.CAB";

                    aboutScrn.ShowDialog();
                    // The run type chosen in the About dialog replaces the current one.
                    AppRunType = aboutScrn.runType;
                }
            }
        }

        /// <summary>
        /// Each press lowers the volume one level and sets the matching label. At OFF no case
        /// matches, so nothing changes.
        /// </summary>
        private void btnVolMinus_Click(object sender, EventArgs e) {
            switch (VolumeControl.Volume) {
                case Volumes.MEDIUM:
                    VolumeControl.Volume = Volumes.NORMAL;
                    labelVolume.Text = "vol: 40%";
                    break;
                case Volumes.LOW:
                    VolumeControl.Volume = Volumes.OFF;
                    labelVolume.Text = "vol: 0%";
                    break;
                case Volumes.HIGH:
                    VolumeControl.Volume = Volumes.MEDIUM;
                    labelVolume.Text = "vol: 60%";
                    break;
                case Volumes.VERY_HIGH:
                    VolumeControl.Volume = Volumes.HIGH;
                    labelVolume.Text = "vol: 80%";
                    break;
                case Volumes.NORMAL:
                    VolumeControl.Volume = Volumes.LOW;
                    labelVolume.Text = "vol: 20%";
                    break;
            }
        }

        /// <summary>
        /// Each press raises the volume one level. At VERY_HIGH no case matches, so nothing
        /// changes.
        /// </summary>
        private void btnVolPlus_Click(object sender, EventArgs e) {
            switch (VolumeControl.Volume) {
                case Volumes.OFF:
                    VolumeControl.Volume = Volumes.LOW;
                    labelVolume.Text = "vol: 20%";
                    break;
                case Volumes.LOW:
                    VolumeControl.Volume = Volumes.NORMAL;
                    labelVolume.Text = "vol: 40%";
                    break;
                case Volumes.NORMAL:
                    VolumeControl.Volume = Volumes.MEDIUM;
                    labelVolume.Text = "vol: 60%";
                    break;
                case Volumes.MEDIUM:
                    VolumeControl.Volume = Volumes.HIGH;
                    labelVolume.Text = "vol: 80%";
                    break;
                case Volumes.HIGH:
                    VolumeControl.Volume = Volumes.VERY_HIGH;
                    labelVolume.Text = "vol: 100%";
                    break;
            }
        }

        /// <summary>
        /// Only an existing file is deleted, followed by a return to the list, which reloads. A
        /// missing file leaves the page as it is, and delete errors are shown in a message box.
        /// </summary>
        private void menuItemDelete_Click(object sender, EventArgs e) {
            if (dialogStack.Last() is DetailDialog) {
                try {
                    DetailDialog detailDialog = (DetailDialog)dialogStack.Last();
                    if (File.Exists(detailDialog.audioFile.FullName)) {
                        File.Delete(detailDialog.audioFile.FullName);
                        navigateBack();
                    }
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message, "ERROR");
                }
            }
        }
        /// <summary>
        /// On OK the form goes back to the list, which reloads from the folder. Errors from the
        /// rename form appear in a message box.
        /// </summary>
        private void menuItemRename_Click(object sender, EventArgs e) {
            if (dialogStack.Last() is DetailDialog) {
                try {
                    DetailDialog detailDialog = (DetailDialog)dialogStack.Last();
                    using (frmRename frm = new frmRename(detailDialog.audioFile)) {
                        if (frm.ShowDialog() == DialogResult.OK) {
                            navigateBack();
                        }
                    }
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message, "ERROR");
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after playback ends. It hides the bar, clears both labels and
        /// greys the time label.
        /// </summary>
        private void PlayerStopped(object sender, System.EventArgs e) {
            progressBarPlayer.Visible = false;
            labelAudioLength.Text = String.Empty;
            labelAudioName.Text = String.Empty;
            labelAudioLength.ForeColor = SystemColors.GrayText;
        }
    }
}
