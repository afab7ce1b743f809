namespace SolbeVio.Tiers {
    /// <summary>
    /// MEDIUM is -1, so numeric order does not follow the names. Don't rank these members by
    /// comparing values.
    /// </summary>
    public enum Volumes { 
        OFF = 0, 
        LOW = 858993459, 
        NORMAL = 1717986918, 
        MEDIUM = -1, 
        HIGH = -1717986919, 
        VERY_HIGH = -858993460
    };
}

namespace DalveRix.MP3Enc {
    public enum SoundFormats //Enumerator for Sound Data Formats
    {
        /// <summary>
        /// Each non-zero member is a distinct bit from 0x001 to 0x800, so values can be combined
        /// with OR. 0 is the empty set.
        /// </summary>
        InvalidFormat = 0x000, // Invalid Format
        Mono16bit44kHz = 0x400, // Mono 16-bit 44KHz format
        Mono16bit22kHz = 0x040, // Mono 16-bit 22KHz format
        Mono16bit11kHz = 0x004, // Mono 16-bit 11KHz format
        Stereo16bit44kHz = 0x800, // Stereo 16-bit 44KHz format
        Stereo16bit22kHz = 0x080, // Stereo 16-bit 22KHz format
        Stereo16bit11kHz = 0x008, // Stereo 16-bit 11KHz format
        Mono8bit44kHz = 0x100, // Mono 8-bit 44KHz format
        Mono8bit22kHz = 0x010, // Mono 8-bit 22KHz format
        Mono8bit11kHz = 0x001, // Mono 8-bit 11KHz format
        Stereo8bit44kHz = 0x200, // Stereo 8-bit 44KHz format
        Stereo8bit22kHz = 0x020, // Stereo 8-bit 22KHz format           
        Stereo8bit11kHz = 0x002, // Stereo 8-bit 11KHz format
    }
    ;
}

namespace DalveRix {
    /// <summary>
    /// Implicit values 0 to 6. Reordering changes any stored integers.
    /// </summary>
    public enum AudioCodec { 
        MP3_LOW, 
        MP3_MEDIUM, 
        MP3_HIGH, 
        WAV_LOW, 
        WAV_MEDIUM, 
        WAV_HIGH, 
        GSM 
    }
}

namespace SolbeVio.Tiers {
    /// <summary>
    /// Trial until a registration code passes the check.
    /// </summary>
    public enum RunTypes { Trial, Full }
}
