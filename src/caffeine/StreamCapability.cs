/*
 * Names the audio and video capabilities as lowercase string constants.
 */
namespace caffeine
{
    public static class StreamCapability
    {
        public const string AUDIO = "audio";
        public const string VIDEO = "video";
    }
}
