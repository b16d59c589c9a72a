/*
 * Lists video and audio format codes backed by uint so that values above the int range fit; NONE
 * in each enum is 0xFFFFFFFF, the largest uint.
 */
namespace caffeine
{
    public enum CaffeineVideoFormat : uint
    {
        VideoFormat_RGB24 = 2,
        VideoFormat_RGB32 = 3,
        VideoFormat_I420 = 808596553,
        VideoFormat_NV12 = 842094158,
        VideoFormat_YUY2 = 844715353,
        VideoFormat_ARGB = 1111970369,
        VideoFormat_MJPG = 1196444237,
        VideoFormat_NONE = 0xFFFFFFFF
    }

    public enum CaffeineAudioFormat : uint
    {
        VideoAudio_FLOAT = 1,
        VideoAudio_PCM = 2,
        VideoAudio_NONE = 0xFFFFFFFF,
    }
}
