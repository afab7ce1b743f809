/*
 * Reads a WAV file's header at fixed byte offsets: the channel count at 22, the sample rate at 24
 * and the bits per sample at 34. It takes the data length as the file size minus a 44-byte header.
 * The constructor does all the reading and closes the file, so LengthInSeconds and Format only
 * combine the stored fields.
 */
using System.IO;
using SolbeVio.Tiers;

namespace DalveRix.MP3Enc {
    public class WaveHeaderReader {
        public int length;
        public int channels;
        public int samplerate;
        public int BitsPerSample;
        public int DataLength;
        public WaveHeaderReader(string path) {
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                BinaryReader reader = new BinaryReader(fileStream);
                // This is the file size minus the 8 bytes of the RIFF id and size fields.
                length = (int)fileStream.Length - 8;
                fileStream.Position = 22;                               // Position to channels data 
                channels = reader.ReadInt16();

                fileStream.Position = 24;                               // Position to samplerate data 
                samplerate = reader.ReadInt32();

                fileStream.Position = 34;                               // Position to BitsPerSample data 
                BitsPerSample = reader.ReadInt16();
                // Every byte past offset 44 is counted as sample data.
                DataLength = (int)fileStream.Length - 44;

                reader.Close(); fileStream.Close();
            }
        }
        public int LengthInSeconds {
            get {
                // Integer math, truncated: 882000 bytes of 16-bit 44100 Hz gives 882000 * 8 / 16 /
                // 44100 = 10.
                return this.DataLength * 8 / (this.BitsPerSample) / this.samplerate;
            }
        }
        public SolbeVio.Tiers.ACMStream.WaveFormat2 Format {
            get {
                return SolbeVio.Tiers.ACMStream.WaveFormat2.GetPCMWaveFormat(this.samplerate, (short)this.channels, (short)this.BitsPerSample);
            }
        }

    }
}
