using caffeine;
using Xunit;

namespace Caffeine.Desktop.Tests;

public class DebouncerTests
{
    [Fact]
    public void EachCheckRestartsTheQuietInterval()
    {
        var debouncer = new Debouncer(TimeSpan.FromMilliseconds(200));
        Assert.True(debouncer.IsReady());
        Assert.False(debouncer.IsReady());
        Thread.Sleep(120);
        Assert.False(debouncer.IsReady());
        Thread.Sleep(120);
        Assert.False(debouncer.IsReady()); // 240 ms since the first, but 120 since the last check
        Thread.Sleep(220);
        Assert.True(debouncer.IsReady());
    }
}
