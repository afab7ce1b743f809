/*
 * Holds the six WAVEFORMATEX fields under their Win32 names and builds PCM formats from a rate, a
 * channel count and a bit depth.
 */
namespace SolbeVio.Tiers.ACMStream
{
    /// <summary>
    /// A wave format, as a WAVEFORMATEX holds it.
    /// </summary>
    public class WaveFormat2
    {
        public short wFormatTag;
        public short nChannels;
        public int nSamplesPerSec;
        public int nAvgBytesPerSec;
        public short nBlockAlign;
        public short wBitsPerSample;

        public static WaveFormat2 GetPCMWaveFormat(int rate, short channels, short bits)
        {
            WaveFormat2 format = new WaveFormat2();
            format.wFormatTag = 1; // WAVE_FORMAT_PCM
            format.nChannels = channels;
            format.nSamplesPerSec = rate;
            format.wBitsPerSample = bits;
            // Bytes per sample frame: stereo at 16 bits gives 2 * 16 / 8 = 4. Integer division
            // truncates, so mono at 12 bits gives 1.
            format.nBlockAlign = (short)(channels * bits / 8);
            // For example, 44100 Hz with a block of 4 gives 176400 bytes per second.
            format.nAvgBytesPerSec = rate * format.nBlockAlign;
            return format;
        }
    }
}
