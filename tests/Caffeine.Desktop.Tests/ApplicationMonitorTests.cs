using caffeine;
using Xunit;

namespace Caffeine.Desktop.Tests;

public class ApplicationMonitorTests
{
    [Fact]
    public void ForegroundProcessIsMatchedToASupportedGameByProcessName()
    {
        // A listed name matches the process name case-insensitively once its ".exe" is dropped, so
        // the full file name "javaw.exe" itself does not match.
        var minecraft = new Game { Id = "1", ProcessNames = new[] { "javaw.exe", "Minecraft" } };
        var noNames = new Game { Id = "2" };
        // The game without ProcessNames comes first, so each lookup has to pass over it.
        ApplicationMonitor.SupportedGames = new List<Game> { noNames, minecraft };

        Assert.Same(minecraft, ApplicationMonitor.SupportedGameForProcess("JAVAW"));
        Assert.Same(minecraft, ApplicationMonitor.SupportedGameForProcess("minecraft"));
        Assert.Null(ApplicationMonitor.SupportedGameForProcess("javaw.exe"));
        Assert.Null(ApplicationMonitor.SupportedGameForProcess("notepad"));
    }
}
