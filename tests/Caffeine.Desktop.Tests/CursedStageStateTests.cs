using caffeine;
using Xunit;

namespace Caffeine.Desktop.Tests;

public class CursedStageStateTests
{
    [Fact]
    public void StageKeepsOnePrimaryFeedAndSetsOffersOnlyOnKnownFeeds()
    {
        var stage = new CursedStageState();
        string game = stage.AddFeed(true);
        string camera = stage.AddFeed(true); // a new primary demotes the game feed
        Assert.Equal("secondary", stage.PayloadInfo.Feeds[game].Role);
        stage.MarkFeedAsPrimary(game);
        Assert.Equal("primary", stage.PayloadInfo.Feeds[game].Role);
        Assert.Equal("secondary", stage.PayloadInfo.Feeds[camera].Role);
        // An id that names no feed leaves every role as it was.
        stage.MarkFeedAsPrimary("unknown");
        Assert.Equal("primary", stage.PayloadInfo.Feeds[game].Role);

        Assert.True(stage.SetSDPOffer(game, "offer"));
        Assert.False(stage.SetSDPOffer("unknown", "offer"));
        // A null offer is refused even for a known feed.
        Assert.False(stage.SetSDPOffer(camera, null));
        // With no feed id there is no URL to give.
        Assert.Null(stage.GetShepardURL(null));

        stage.SetGameIDToFeed(game, "g1");
        Assert.Equal("g1", stage.PayloadInfo.Feeds[game].Content.ID);
        // An empty game id clears the feed's Content instead of storing an empty ID.
        stage.SetGameIDToFeed(game, "");
        Assert.Null(stage.PayloadInfo.Feeds[game].Content);
    }
}
