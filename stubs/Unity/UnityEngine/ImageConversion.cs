// Stand-in for Unity's ImageConversion (UnityEngine): LoadImage keeps the encoded bytes and takes a PNG's
// size from its header; pixels are not decoded.
namespace UnityEngine
{
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
                tex.Reinitialize(BigEndian(data, 16), BigEndian(data, 20));
            tex.encoded = data;
            return true;
        }
        static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
    }
}
