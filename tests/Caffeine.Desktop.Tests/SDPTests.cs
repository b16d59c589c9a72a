using System.Reflection;
using caffeine;
using Xunit;

namespace Caffeine.Desktop.Tests;

public class SDPTests
{
    private const string Answer =
        "v=0\r\nm=audio 9 UDP/TLS/RTP/SAVPF 111\r\nc=IN IP4 0.0.0.0\r\na=rtpmap:111 opus/48000/2\r\n" +
        "m=video 9 UDP/TLS/RTP/SAVPF 96 97 98\r\nc=IN IP4 0.0.0.0\r\nb=AS:500\r\na=rtpmap:96 VP8/90000\r\n" +
        "a=rtpmap:97 H264/90000\r\na=fmtp:97 packetization-mode=1;x-google-max-bitrate=100\r\na=rtpmap:98 H264/90000\r\n";

    [Fact]
    public void StreamerWritesTheBitrateRangeIntoEveryH264FormatInKbps()
    {
        var sdp = new SDP(Answer);
        // The values are cut down to whole kbps: 2,500,999 becomes 2500, 300,000 becomes 300, and
        // the 999 start value becomes 0.
        var config = new WebRtcPeerConnection.VariableBitrateConfig { maxBps = 2_500_999, minBps = 300_000, nextTargetBps = 999 };
        // setVideoBitrate is private and static, so it is reached by name, and renaming it breaks
        // this test.
        typeof(ReyesStreamer).GetMethod("setVideoBitrate", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { sdp, config });

        var lines = sdp.ToString().Split("\r\n");
        // An existing fmtp line keeps its other parameters, and its x-google-max-bitrate is
        // replaced rather than repeated.
        Assert.Contains("a=fmtp:97 packetization-mode=1;x-google-max-bitrate=2500;x-google-min-bitrate=300;x-google-start-bitrate=0", lines);
        // An H264 format with no fmtp line gets one right after its rtpmap.
        Assert.Equal("a=fmtp:98 x-google-max-bitrate=2500;x-google-min-bitrate=300;x-google-start-bitrate=0",
            lines[Array.IndexOf(lines, "a=rtpmap:98 H264/90000") + 1]);
        // The VP8 format gets no bitrate line.
        Assert.DoesNotContain(lines, l => l.StartsWith("a=fmtp:96"));
    }

    [Fact]
    public void MediaBandwidthIsSetOnlyInItsOwnSectionAfterTheConnectionLine()
    {
        var sdp = new SDP(Answer);
        sdp.SetMediaBandwidth("audio", 64);
        sdp.SetMediaBandwidth("video", 2500);

        var lines = sdp.ToString().Split("\r\n");
        // Audio had no b= line, so one is inserted after the m= and c= lines of its own section.
        Assert.Equal("b=AS:64", lines[Array.IndexOf(lines, "m=audio 9 UDP/TLS/RTP/SAVPF 111") + 2]);
        Assert.Single(lines, l => l == "b=AS:2500");
        // The existing b=AS in the video section is replaced, not added to.
        Assert.DoesNotContain("b=AS:500", lines);
        // The trailing CRLF of the last line is kept.
        Assert.EndsWith("a=rtpmap:98 H264/90000\r\n", sdp.ToString());
    }
}
