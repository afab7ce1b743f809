/*
 * Wraps the coredll functions waveOutGetVolume and waveOutSetVolume behind one static property
 * that passes IntPtr.Zero as the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace SolbeVio.Tiers
{
    /// <summary>
    /// The device's wave-out volume. The Volumes values are the volume DWORDs.
    /// </summary>
    public static class VolumeControl
    {
        [DllImport("coredll.dll")]
        private static extern int waveOutGetVolume(IntPtr hwo, out uint pdwVolume);

        [DllImport("coredll.dll")]
        private static extern int waveOutSetVolume(IntPtr hwo, uint dwVolume);

        public static Volumes Volume
        {
            get
            {
                uint volume;
                waveOutGetVolume(IntPtr.Zero, out volume);
                // The raw DWORD is cast without any mapping, so a value that Volumes does not name
                // still passes through as a number.
                return (Volumes)volume;
            }
            set { waveOutSetVolume(IntPtr.Zero, (uint)value); }
        }
    }
}
