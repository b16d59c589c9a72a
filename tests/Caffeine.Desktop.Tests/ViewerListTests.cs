using caffeine;
using Xunit;

namespace Caffeine.Desktop.Tests;

// ViewerList keeps its viewers in an IndexedLinkedList and trims the oldest when the server's total is lower.
public class ViewerListTests
{
    [Fact]
    public void ViewersStayInArrivalOrderAndTruncateDropsTheOldest()
    {
        var viewers = new IndexedLinkedList<string, int>();
        Assert.True(viewers.Append("a", 1));
        Assert.True(viewers.Append("b", 2));
        Assert.False(viewers.Append("a", 3));
        Assert.True(viewers.Append("c", 4));
        Assert.True(viewers.Remove("b"));
        Assert.False(viewers.Remove("b"));

        Assert.Equal(new[] { "a" }, viewers.Truncate(1));
        Assert.Equal(new[] { "c" }, viewers.Keys);
        Assert.Empty(viewers.Truncate(0));
        Assert.Equal(new[] { "c" }, viewers.Truncate(5));
        Assert.Equal(0, viewers.Count);
    }

    [Fact]
    public void FollowAndIgnoreBeforeTheFirstPollAreRecorded()
    {
        // A reacting viewer is un-ignored and the menu follows or ignores before the first poll fills the lists.
        var user = new User { caid = "me" };
        user.SetIgnored("a", false);
        user.SetFollowed("b", true);
        Assert.Equal(new[] { "b" }, user.FollowedUsers);
        user.SetIgnored("b", true);
        Assert.Empty(user.FollowedUsers);
        Assert.Equal(new[] { "b" }, user.IgnoredUsers);
    }
}
