using caffeine;
using Xunit;

namespace Caffeine.Desktop.Tests;

public class ShepardClientTests
{
    [Fact]
    public void StreamSetupLogsASignedPayloadWrittenInUnpaddedBase64Url()
    {
        const string endpoints = "{\"urls\":[\"wss://shepard.example/?a=1\"]}>>";
        var response = new ShepardClient.RegisterStreamResponseData
        {
            signedPayload = "header.eyJ1cmxzIjpbIndzczovL3NoZXBhcmQuZXhhbXBsZS8_YT0xIl19Pj4.signature"
        };

        // The middle dot-separated segment of signedPayload is decoded as base64url without
        // padding.
        Assert.Equal(endpoints, response.ShepardEndpoints());
    }
}
