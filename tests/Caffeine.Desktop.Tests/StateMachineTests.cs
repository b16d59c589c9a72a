using caffeine;
using Xunit;

namespace Caffeine.Desktop.Tests;

// The rules BroadcastManager's and AuthenticationManager's machines rest on, registered as they register them.
public class StateMachineTests
{
    [Fact]
    public void AnEventSentWhileAHandlerWaitsOnTheSenderIsQueuedAndHandledNext()
    {
        // BroadcastManager's handlers wait on the UI thread (Dispatcher.Invoke) while the UI thread may
        // send an event of its own (a game coming forward): the send must not wait for the handler.
        var machine = new StateMachine<BroadcastState, BroadcastEvent, MediaSource>("Broadcast", BroadcastState.Idle, false);
        var handling = new ManualResetEventSlim();
        var senderReturned = new ManualResetEventSlim();
        bool handlerSawSenderReturn = false;
        var handledOn = new List<(BroadcastEvent, int)>();
        machine.RegisterStateTransitionHandler(BroadcastState.Idle, BroadcastEvent.StartBroadcast, (e, s) =>
        {
            handling.Set();
            // The handler only learns that the main thread's send returned if that send did not
            // wait for it. A blocking send would hold here until the 2 s timeout.
            handlerSawSenderReturn = senderReturned.Wait(TimeSpan.FromSeconds(2));
            handledOn.Add((e, Environment.CurrentManagedThreadId));
            return BroadcastState.ConnectingToCDN;
        });
        machine.RegisterStateTransitionHandler(BroadcastState.ConnectingToCDN, BroadcastEvent.GameCameForward, (e, s) =>
        {
            handledOn.Add((e, Environment.CurrentManagedThreadId));
            return BroadcastState.InitializingBroadcast;
        });

        var worker = new Thread(() => machine.ProcessEvent(BroadcastEvent.StartBroadcast));
        worker.Start();
        handling.Wait();
        // This is sent while the worker's handler is still running, so it is queued and the call
        // returns at once.
        machine.ProcessEvent(BroadcastEvent.GameCameForward);
        senderReturned.Set();
        worker.Join();

        Assert.True(handlerSawSenderReturn);
        // The queued event runs on the worker thread after the first handler returns, and it is
        // matched against the state that handler produced.
        Assert.Equal(new[] { (BroadcastEvent.StartBroadcast, worker.ManagedThreadId), (BroadcastEvent.GameCameForward, worker.ManagedThreadId) }, handledOn);
        Assert.Equal(BroadcastState.InitializingBroadcast, machine.CurrentState);
    }

    [Fact]
    public void StateHandlerWinsOverDefaultHandlerAndPassesTheArgument()
    {
        var machine = new StateMachine<AuthenticationState, AuthenticationEvent, Dictionary<string, string>>("Auth", AuthenticationState.EnteringOTP);
        Dictionary<string, string> seen = null;
        machine.RegisterDefaultStateTransitionHandler(AuthenticationEvent.OperationFailed, (e, o) => AuthenticationState.NotAuthenticated);
        // A handler for the current state takes precedence over the default handler for the same
        // event.
        machine.RegisterStateTransitionHandler(AuthenticationState.EnteringOTP, AuthenticationEvent.OperationFailed, (e, o) => { seen = o; return AuthenticationState.EnteringOTP; });
        var credentials = new Dictionary<string, string> { ["__username__"] = "ann" };

        machine.ProcessEvent(AuthenticationEvent.OperationFailed, credentials);
        Assert.Equal(AuthenticationState.EnteringOTP, machine.CurrentState);
        Assert.Same(credentials, seen);
        // An event with no handler for this state and no default leaves the state unchanged.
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
        // The notification receives the previous and the new state. The default transition reaches
        // Authenticated from both Authenticating and RefreshingTokens, and only the notification
        // tells them apart.
        machine.RegisterNotificationHandlerForState(AuthenticationState.Authenticated, (f, t) => from.Add(f));

        machine.ProcessEvent(AuthenticationEvent.Authenticate);
        machine.ProcessEvent(AuthenticationEvent.OperationSucceded);
        machine.ProcessEvent(AuthenticationEvent.TokenRefresh);
        machine.ProcessEvent(AuthenticationEvent.OperationSucceded);
        Assert.Equal(new[] { AuthenticationState.Authenticating, AuthenticationState.RefreshingTokens }, from);
    }
}
