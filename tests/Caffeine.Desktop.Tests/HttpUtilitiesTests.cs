using caffeine;
using Xunit;

namespace Caffeine.Desktop.Tests;

public class HttpUtilitiesTests
{
    [Fact]
    public async Task RetryStopsAtTheFirstSuccessAndGivesUpAfterTheLastAttempt()
    {
        int calls = 0;
        // The operation is retried until it returns true or its 3 attempts are spent. Success on
        // the second call stops it at two calls.
        Assert.True(await HttpUtilities.OperationWithRetry(() => Task.FromResult(++calls == 2), 3, "test"));
        Assert.Equal(2, calls);

        calls = 0;
        // An operation that never succeeds runs exactly three times and then yields false.
        Assert.False(await HttpUtilities.OperationWithRetry(() => Task.FromResult(++calls < 0), 3, "test"));
        Assert.Equal(3, calls);
    }

    [Fact]
    public void ShippedConfigNamesTheServicesAndEndpointHostsRedirectThem()
    {
        var shipped = AppConfig.Load(Path.Combine(AppContext.BaseDirectory, AppConfig.kFileName));
        // SharedInstance is static, so it is reset to null at the end to keep this mapping out of
        // other tests.
        AppConfig.SharedInstance = shipped;
        Assert.Equal("https://api.service.example/v1/games", HttpUtilities.RoadhogURL("v1", "games"));
        Assert.Contains("{0}", shipped.URLForKey("RealtimeViewers"));

        // A mapped host replaces scheme and host, and the path and query follow the mapped base. A
        // trailing slash there is not doubled, and a missing one is supplied.
        shipped.EndpointHosts["api.service.example"] = "http://127.0.0.1:5080/";
        Assert.Equal("http://127.0.0.1:5080/v1/users/42?x=1", HttpUtilities.RoadhogURL("v1", "users/42?x=1"));
        // A host with no mapping passes through unchanged.
        Assert.Equal("https://images.service.example/a.png", HttpUtilities.AdjustEndpoint("https://images.service.example/a.png"));
        // A mapped realtime URL keeps its placeholder for the stage id.
        shipped.EndpointHosts["realtime.service.example"] = "ws://127.0.0.1:5081";
        Assert.Equal("ws://127.0.0.1:5081/v2/viewers/{0}", shipped.URLForKey("RealtimeViewers"));
        AppConfig.SharedInstance = null;
    }

    [Fact]
    public void CommandLineSwitchesSetTheStartOptions()
    {
        // The value after --diagnostics is taken as the diagnostics directory. AppArgs is static
        // state shared by every test.
        AppArgs.Parse(new[] { "--show-window", "--diagnostics", "/tmp/diag" }, "/logs");
        Assert.True(AppArgs.ShowWindow);
        Assert.True(AppArgs.Diagnostics);
        Assert.Equal("/tmp/diag", AppArgs.DiagnosticsDir);
    }
}
