using caffeine;
using Xunit;

namespace Caffeine.Desktop.Tests;

public class DebouncerTests
{
    [Fact]
    public void EachCheckRestartsTheQuietInterval()
    {
        var debouncer = new Debouncer(TimeSpan.FromMilliseconds(500));
        // Only the first check is ready. Every check, ready or not, restarts the 500 ms quiet
        // interval.
        Assert.True(debouncer.IsReady());
        Assert.False(debouncer.IsReady());
        Thread.Sleep(250);
        Assert.False(debouncer.IsReady());
        Thread.Sleep(300);
        Assert.False(debouncer.IsReady()); // 550 ms since the first check, but 300 since the last
        Thread.Sleep(550);
        // This time 550 ms pass with no check in between, which is more than 500.
        Assert.True(debouncer.IsReady());
    }
}
