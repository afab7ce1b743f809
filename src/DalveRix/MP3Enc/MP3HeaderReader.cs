using System;
using System.IO;

namespace DalveRix.MP3Enc {
    /// <summary>
    /// Reads the first MPEG audio Layer III frame of a file, after an ID3v2 tag if there is one,
    /// and works out the length from a Xing or Info header's frame count, or else from the size
    /// and the bitrate.
    /// </summary>
    public class MP3HeaderReader {
        public long lngFileSize;
        public int intLength;                                       // length in whole seconds
        public string strLengthFormatted;                           // length as hh:mm:ss

        private static readonly int[] bitratesMPEG1 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        private static readonly int[] bitratesMPEG2 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
        private static readonly int[] frequenciesMPEG1 = { 44100, 48000, 32000 };

        public bool ReadMP3Information(string path) {
            byte[] data;
            long start = 0;
            int count;
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                lngFileSize = fileStream.Length;
                byte[] id3 = new byte[10];
                // An ID3v2 tag holds its size as four 7-bit bytes, with 10 more for a footer.
                if (fileStream.Read(id3, 0, 10) == 10 && id3[0] == 'I' && id3[1] == 'D' && id3[2] == '3') {
                    start = 10 + (id3[6] << 21 | id3[7] << 14 | id3[8] << 7 | id3[9]) + ((id3[5] & 0x10) != 0 ? 10 : 0);
                }
                data = new byte[Math.Max(0, Math.Min(lngFileSize - start, 65536))];
                fileStream.Position = Math.Min(start, lngFileSize);
                count = fileStream.Read(data, 0, data.Length);
            }
            for (int i = 0; i + 4 <= count; i++) {
                if (data[i] != 0xFF || (data[i + 1] & 0xE0) != 0xE0) continue;
                int version = (data[i + 1] >> 3) & 3;               // 0: MPEG 2.5, 2: MPEG 2, 3: MPEG 1
                int layer = (data[i + 1] >> 1) & 3;                 // 1: Layer III
                int bitrateIndex = data[i + 2] >> 4;
                int frequencyIndex = (data[i + 2] >> 2) & 3;
                if (version == 1 || layer != 1 || bitrateIndex == 0 || bitrateIndex == 15 || frequencyIndex == 3) continue;

                int bitrate = (version == 3 ? bitratesMPEG1 : bitratesMPEG2)[bitrateIndex] * 1000;
                int frequency = frequenciesMPEG1[frequencyIndex] >> (version == 3 ? 0 : version == 2 ? 1 : 2);
                bool mono = (data[i + 3] >> 6) == 3;
                // The Xing or Info header follows the side information, whose size depends on the
                // version and the channel mode.
                int xing = i + 4 + (version == 3 ? (mono ? 17 : 32) : (mono ? 9 : 17));
                double seconds;
                if (xing + 12 <= count && (data[xing + 7] & 1) != 0
                    && (ReadTag(data, xing) == "Xing" || ReadTag(data, xing) == "Info")) {
                    int frames = data[xing + 8] << 24 | data[xing + 9] << 16 | data[xing + 10] << 8 | data[xing + 11];
                    seconds = (double)frames * (version == 3 ? 1152 : 576) / frequency;
                } else {
                    seconds = (lngFileSize - start - i) * 8.0 / bitrate;
                }
                intLength = (int)seconds;
                TimeSpan t = new TimeSpan(0, 0, intLength);
                strLengthFormatted = String.Format("{0:00}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds);
                return true;
            }
            return false;
        }

        private static string ReadTag(byte[] data, int offset) {
            return System.Text.Encoding.ASCII.GetString(data, offset, 4);
        }
    }
}
