using System;

namespace WMPLib
{
    /// <summary>
    /// Stand-in for Windows Media Player (WMPLib), with only the members the program calls. It
    /// plays no sound: the position counts the seconds since play().
    /// </summary>
    public interface WindowsMediaPlayer
    {
        string URL { get; set; }
        IWMPControls controls { get; }
    }

    public interface IWMPControls
    {
        void play();
        void stop();
        double currentPosition { get; }
        string currentPositionString { get; }
    }

    public class WindowsMediaPlayerClass : WindowsMediaPlayer, IWMPControls
    {
        private DateTime started;
        private bool playing;

        public string URL { get; set; }

        public IWMPControls controls
        {
            get { return this; }
        }

        public void play()
        {
            started = DateTime.Now;
            playing = true;
        }

        public void stop()
        {
            playing = false;
        }

        public double currentPosition
        {
            get { return playing ? (DateTime.Now - started).TotalSeconds : 0; }
        }

        public string currentPositionString
        {
            get
            {
                TimeSpan t = TimeSpan.FromSeconds((int)currentPosition);
                return String.Format("{0:00}:{1:00}", (int)t.TotalMinutes, t.Seconds);
            }
        }
    }
}
