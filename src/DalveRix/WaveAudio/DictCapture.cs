/*
 * Declares the managed entry points into the native dict_capture.dll library for audio recording.
 * dict_capture_init returns an IntPtr handle that is the first argument of the record, pause,
 * resume, stop, callback and shutdown calls. dict_capture_init_mp3 returns the handle used by the
 * MP3 start and stop calls. Enum arguments are passed by value as their underlying integers, so
 * each member's position is its value on the native side.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace DalveRix.WaveAudio
{
    public class DictCapture
    {
        /// <summary>
        /// Play Samples  type
        /// </summary>
        public enum SamplesPerSecType
        {
            /// <summary>
            /// SAMPLES_8000 is 0 and SAMPLES_44100 is 3; inserting or reordering members changes
            /// what the native code receives.
            /// </summary>
            SAMPLES_8000,
            SAMPLES_11025,
            SAMPLES_22050,
            SAMPLES_44100
        }
        /// <summary>
        /// Play Channel type
        /// </summary>
        public enum ChannelType
        {
            CHANNEL_SINGLE,
            CHANNEL_DOUBLE
        }
        /// <summary>
        /// Play Bits type
        /// </summary>
        public enum BitsPerSampleType
        {
            BITS_8,
            BITS_16
        }

        public enum MP3Quality
        {
            MP3_HIGH,
            MP3_MEDIUM,
            MP3_LOW,
        }

        [DllImport("dict_capture.dll")]
        public static extern IntPtr dict_capture_init();

        [ DllImport("dict_capture.dll")]
        public static extern int dict_checktype(StringBuilder code,
            
        [MarshalAs(UnmanagedType.LPWStr)]
            StringBuilder id);
            
            
        [DllImport("dict_capture.dll")]
        public static extern int dict_record_start(IntPtr m_recorder
                , SamplesPerSecType samples
                , ChannelType channel
                , BitsPerSampleType bits);

        /// <summary>
        /// LPWStr sends the StringBuilder's text as a null-terminated UTF-16 string.
        /// </summary>
        [DllImport("dict_capture.dll")]
        public static extern int dict_record_start_pcm (IntPtr m_recorder
            ,[MarshalAs(UnmanagedType.LPWStr)]
            StringBuilder file
            , SamplesPerSecType samples
                , ChannelType channel
                , BitsPerSampleType bits);

        [DllImport("dict_capture.dll")]
        public static extern int dict_record_start_mp3(IntPtr m_recorder
            , [MarshalAs(UnmanagedType.LPWStr)]
            StringBuilder pszPath);

        [DllImport("dict_capture.dll")]
        public static extern int dict_record_pause(IntPtr m_recorder);

        [DllImport("dict_capture.dll")]
        public static extern int dict_record_resume(IntPtr m_recorder);

        [DllImport("dict_capture.dll")]
        public static extern int dict_record_stop(IntPtr m_recorder);

        [DllImport("dict_capture.dll")]
        public static extern int dict_capture_shutdown(IntPtr m_recorder);

        /// <summary>
        /// Native code holds only a function pointer to this delegate, so the managed delegate must
        /// stay referenced for as long as the recorder may call it, or the garbage collector can
        /// reclaim it.
        /// </summary>
        public delegate void PCM_DataProcessedCallback(IntPtr pcm_data, int pcm_data_size);
        [DllImport("dict_capture.dll")]
        public static extern int dict_capture_set_callback(IntPtr m_recorder, PCM_DataProcessedCallback callback_pcm_data);

        [DllImport("dict_capture.dll")]
        public static extern IntPtr dict_capture_init_mp3();

        [DllImport("dict_capture.dll")]
        public static extern int dict_start_recording_mp3(IntPtr m_recmp3,[MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszPath);

        [DllImport("dict_capture.dll")]
        public static extern int dict_stop_recording_mp3(IntPtr m_recmp3);

    }
}
