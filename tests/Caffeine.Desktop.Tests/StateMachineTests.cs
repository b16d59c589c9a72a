using caffeine;
using Xunit;

namespace Caffeine.Desktop.Tests;

// The rules BroadcastManager's and AuthenticationManager's machines rest on, registered as they register them.
public class StateMachineTests
{
    [Fact]
    public void BroadcastMachineRunsStateHandlersThenDefaultsAndReturnsToIdle()
    {
        var machine = new StateMachine<BroadcastState, BroadcastEvent, MediaSource>("Broadcast", BroadcastState.Idle, false);
        var idleNotices = new List<(BroadcastState, BroadcastState)>();
        machine.RegisterStateTransitionHandler(BroadcastState.Idle, BroadcastEvent.StartBroadcast, (e, s) => BroadcastState.ConnectingToCDN);
        machine.RegisterStateTransitionHandler(BroadcastState.ConnectingToCDN, BroadcastEvent.CDNActive, (e, s) => BroadcastState.InitializingBroadcast);
        machine.RegisterStateTransitionHandler(BroadcastState.InitializingBroadcast, BroadcastEvent.BroadcastOnline, (e, s) => BroadcastState.Broadcasting);
        machine.RegisterDefaultStateTransitionHandler(BroadcastEvent.StopBroadcast, (e, s) => BroadcastState.Resetting);
        machine.RegisterDefaultStateTransition(BroadcastEvent.ResetComplete, BroadcastState.Idle);
        machine.RegisterNotificationHandlerForState(BroadcastState.Idle, (from, to) => idleNotices.Add((from, to)));

        machine.ProcessEvent(BroadcastEvent.CDNActive); // no handler in Idle: ignored
        Assert.Equal(BroadcastState.Idle, machine.CurrentState);
        machine.ProcessEvent(BroadcastEvent.StartBroadcast);
        machine.ProcessEvent(BroadcastEvent.CDNActive);
        machine.ProcessEvent(BroadcastEvent.BroadcastOnline);
        Assert.Equal(BroadcastState.Broadcasting, machine.CurrentState);
        machine.ProcessEvent(BroadcastEvent.StopBroadcast);
        Assert.Equal(BroadcastState.Resetting, machine.CurrentState);
        machine.ProcessEvent(BroadcastEvent.ResetComplete);
        machine.ProcessEvent(BroadcastEvent.ResetComplete); // already Idle: no second notice
        Assert.Equal(new[] { (BroadcastState.Resetting, BroadcastState.Idle) }, idleNotices);
    }

    [Fact]
    public void StateHandlerWinsOverDefaultHandlerAndPassesTheArgument()
    {
        var machine = new StateMachine<AuthenticationState, AuthenticationEvent, Dictionary<string, string>>("Auth", AuthenticationState.EnteringOTP);
        Dictionary<string, string> seen = null;
        machine.RegisterDefaultStateTransitionHandler(AuthenticationEvent.OperationFailed, (e, o) => AuthenticationState.NotAuthenticated);
        machine.RegisterStateTransitionHandler(AuthenticationState.EnteringOTP, AuthenticationEvent.OperationFailed, (e, o) => { seen = o; return AuthenticationState.EnteringOTP; });
        var credentials = new Dictionary<string, string> { ["__username__"] = "ann" };

        machine.ProcessEvent(AuthenticationEvent.OperationFailed, credentials);
        Assert.Equal(AuthenticationState.EnteringOTP, machine.CurrentState);
        Assert.Same(credentials, seen);
        machine.ProcessEvent(AuthenticationEvent.OTPFailed);
        Assert.Equal(AuthenticationState.EnteringOTP, machine.CurrentState);
    }

    [Fact]
    public void SignInNoticeTellsWhereAuthenticatedCameFrom()
    {
        // AuthenticationManager picks the first-launch flow when Authenticated comes from Authenticating.
        var machine = new StateMachine<AuthenticationState, AuthenticationEvent, Dictionary<string, string>>("Auth", AuthenticationState.NotAuthenticated);
        var from = new List<AuthenticationState>();
        machine.RegisterStateTransitionHandler(AuthenticationState.NotAuthenticated, AuthenticationEvent.Authenticate, (e, o) => AuthenticationState.Authenticating);
        machine.RegisterStateTransitionHandler(AuthenticationState.Authenticated, AuthenticationEvent.TokenRefresh, (e, o) => AuthenticationState.RefreshingTokens);
        machine.RegisterDefaultStateTransition(AuthenticationEvent.OperationSucceded, AuthenticationState.Authenticated);
        machine.RegisterNotificationHandlerForState(AuthenticationState.Authenticated, (f, t) => from.Add(f));

        machine.ProcessEvent(AuthenticationEvent.Authenticate);
        machine.ProcessEvent(AuthenticationEvent.OperationSucceded);
        machine.ProcessEvent(AuthenticationEvent.TokenRefresh);
        machine.ProcessEvent(AuthenticationEvent.OperationSucceded);
        Assert.Equal(new[] { AuthenticationState.Authenticating, AuthenticationState.RefreshingTokens }, from);
    }
}
