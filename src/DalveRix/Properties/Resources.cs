using System.Drawing;

namespace DalveRix.Properties {
    /// <summary>
    /// The program's images, embedded from DalveRix/Resources. The art is missing: each image is a
    /// blank placeholder.
    /// </summary>
    internal class Resources {
        /// <summary>
        /// The embedded image of that name, or null where there is none.
        /// </summary>
        internal static Bitmap GetBitmap(string name) {
            System.IO.Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("DalveRix.Resources." + name + ".png");
            return stream == null ? null : new Bitmap(stream);
        }

        internal static Bitmap recorder_rec_48 { get { return GetBitmap("recorder_rec_48"); } }
        internal static Bitmap recorder_play_48 { get { return GetBitmap("recorder_play_48"); } }
        internal static Bitmap recorder_stop_48 { get { return GetBitmap("recorder_stop_48"); } }
        internal static Bitmap Delete_48_0 { get { return GetBitmap("Delete_48_0"); } }
        internal static Bitmap Audio_Volume_Minus_48 { get { return GetBitmap("Audio_Volume_Minus_48"); } }
        internal static Bitmap Audio_Volume_Plus_48 { get { return GetBitmap("Audio_Volume_Plus_48"); } }
        internal static Bitmap record { get { return GetBitmap("record"); } }
        internal static Bitmap Audio_mp3 { get { return GetBitmap("Audio_mp3"); } }
        internal static Bitmap Audio_wav { get { return GetBitmap("Audio_wav"); } }
    }
}
