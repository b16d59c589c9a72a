/*
 * Keeps a websocket open to a service whose URI is built from the current user's stage ID,
 * authorizes it, and hands each later message, decoded from JSON as T, to MessageReceived
 * subscribers on the application dispatcher. A state machine drives the connection: Start moves
 * from Idle to Starting and posts Connect to the thread pool, Connect opens the socket, Opened
 * sends the authorization message, and the first reply decides between Connected and a stop.
 * Socket events and the public Start and Stop enter the state machine while holding a lock on the
 * client, so events are handled one at a time. Errors and closes lead to timed reconnects, and a
 * 20-second heartbeat runs while Connected.
 */
using System;
using caffeine;
using Properties = caffeine.Properties;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WebSocketSharp;

namespace solrarel
{
    public class RealtimeClient<T>
    {
        /// <summary>
        /// Period of the recurring heartbeat timer that starts after authorization.
        /// </summary>
        private static TimeSpan kHealInterval = TimeSpan.FromSeconds(20);

        private static readonly TimeSpan kRetryStep = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// _Retry adds kRetryStep to the delay only while the delay is below this cap; with both at
        /// 500 ms the test 500 &lt; 500 fails, so every reconnect waits 500 ms.
        /// </summary>
        private static readonly TimeSpan kMaxRetryInterval = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// The verbatim strings include the quote characters, so each constant is a JSON string
        /// literal; the response is matched against the whole message text.
        /// </summary>
        private const string kHealRequest = @"""HEALZ""";
        private const string kHealResponse = @"""THANKS"""; 

        private string _uri;
        private string _serviceName;

        /// <summary>
        /// Delay before the next reconnect attempt; _Retry reads it and then grows it.
        /// </summary>
        TimeSpan _retryInterval = kRetryStep;
        private StateMachine<SocketState, SocketEvent, EventArgs> _stateMachine;
        private WebSocket _socket;

        /// <summary>
        /// Linked to the application token in _Start; once it is cancelled, _Retry, _Connect,
        /// _Authorize and _AuthorizeResponse return the current state unchanged, so a pending
        /// reconnect or handshake goes no further.
        /// </summary>
        private CancellationTokenSource _cancelTokenSource;
        private CancellationToken _cancelToken;

        private CaffeineTimer _healTimer;
        private CaffeineTimer _retryTimer;

        public delegate void RealtimeMessageReceived(T message);

        public event RealtimeMessageReceived MessageReceived;

        public RealtimeClient(string serviceName, string uri)
        {
            _serviceName = serviceName;
            // The uri argument is a format string whose {0} is replaced with the stage ID, so the
            // user must be loaded before the client is built.
            _uri = string.Format(uri, CaffeineUser.User.StageID);
            _stateMachine = new StateMachine<SocketState, SocketEvent, EventArgs>("Realtime-" + serviceName, SocketState.Idle);
            _stateMachine.RegisterStateTransitionHandler(SocketState.Idle, SocketEvent.Start, _Start);
            _stateMachine.RegisterStateTransitionHandler(SocketState.Starting, SocketEvent.Connect, _Connect);
            _stateMachine.RegisterStateTransitionHandler(SocketState.Connecting, SocketEvent.Opened, _Authorize);
            _stateMachine.RegisterStateTransitionHandler(SocketState.Authorizing, SocketEvent.MessageReceived, _AuthorizeResponse);
            _stateMachine.RegisterStateTransitionHandler(SocketState.Connected, SocketEvent.MessageReceived, _DispatchMessage);
            // Stop is registered through the default handler rather than for a single state.
            _stateMachine.RegisterDefaultStateTransitionHandler(SocketEvent.Stop, _Stop);
            _stateMachine.RegisterStateTransitionHandler(SocketState.Stopping, SocketEvent.Closed, _Closed);
            // Errors and closes while connecting or authorizing, and closes after connecting, all
            // lead to a delayed reconnect instead of a stop.
            _stateMachine.RegisterStateTransitionHandler(SocketState.Connecting, SocketEvent.Error, _Retry);
            _stateMachine.RegisterStateTransitionHandler(SocketState.Connecting, SocketEvent.Closed, _Retry);
            _stateMachine.RegisterStateTransitionHandler(SocketState.Authorizing, SocketEvent.Error, _Retry);
            _stateMachine.RegisterStateTransitionHandler(SocketState.Authorizing, SocketEvent.Closed, _Retry);
            _stateMachine.RegisterStateTransitionHandler(SocketState.Connected, SocketEvent.Closed, _Retry);
            // A reconnect timer firing in Retrying opens a fresh socket through the same _Connect
            // used for the first attempt.
            _stateMachine.RegisterStateTransitionHandler(SocketState.Retrying, SocketEvent.Connect, _Connect);

            Log.Info("Connecting to " + _uri); 
        }

        /**************public functions***************/

        public void Start()
        {
            // This is the same lock the socket callbacks and the heartbeat take, so Start or Stop
            // never runs in the middle of another event.
            lock (this)
            {
                _stateMachine.ProcessEvent(SocketEvent.Start);
            }
        }

        public void Stop()
        {
            lock (this)
            {
                _stateMachine.ProcessEvent(SocketEvent.Stop);
            }
        }

        /***************transition handlers***************/

        private SocketState _Start(SocketEvent evt, EventArgs e)
        {
            // Because the source is linked to the application token, application shutdown cancels
            // this client as well as Stop.
            _cancelTokenSource = CancellationTokenSource.CreateLinkedTokenSource(App.CurrentApp.ApplicationCancellationToken);
            _cancelToken = _cancelTokenSource.Token;
            try
            {
                // Connect runs on a thread pool thread, so Start returns without waiting for the
                // socket.
                Task.Run(() =>
                {
                    _stateMachine.ProcessEvent(SocketEvent.Connect);
                }); 
            }
            catch (Exception e1)
            {
                Log.Error(string.Format("Failed to start realtime client task with exception {0}", e1));
                return SocketState.Idle;
            }

            // Returned while the posted Connect may still be pending; _Connect is registered for
            // the Starting state.
            return SocketState.Starting;
        }

        private SocketState _Retry(SocketEvent evt, EventArgs e)
        {
            // After Stop or application shutdown, a late error or close changes nothing and
            // schedules no reconnect.
            if (_cancelToken.IsCancellationRequested) return _stateMachine.CurrentState;

            // A drop from Connected and a failure during connect or authorization are reported
            // separately.
            if (_stateMachine.CurrentState == SocketState.Connected)
            {
                Megaman.RealtimeConnectionLost(_serviceName);
                // The heartbeat starts again once the new connection is authorized.
                _healTimer?.Invalidate();
                _healTimer = null;
            }
            else
            {
                Megaman.RealtimeConnectionFailed(_serviceName);
            }

            // The old socket is disposed here, and _Connect later creates a new one to replace it.
            if (_socket != null)
            {
                ((IDisposable)_socket).Dispose();
                _socket = null;
            }

            // One-shot timer on the dispatcher; when it fires, Connect moves Retrying to
            // Connecting.
            _retryTimer = CaffeineTimer.RegisterTimer(_retryInterval, 
                delegate(object o, EventArgs ea) {
                _stateMachine.ProcessEvent(SocketEvent.Connect);
                }, System.Windows.Threading.DispatcherPriority.Normal, recurring: false);

            if (_retryInterval < kMaxRetryInterval)
            {
                _retryInterval += kRetryStep;
            }

            return SocketState.Retrying;
        }

        private SocketState _Connect(SocketEvent evt, EventArgs e)
        {
            if (_cancelToken.IsCancellationRequested) return _stateMachine.CurrentState;

            try
            {
                // Each attempt gets a new socket, and each handler below turns one socket callback
                // into a state-machine event under the lock.
                _socket = new WebSocket(this._uri);

                _socket.OnOpen += (s, ea) =>
                {
                    lock (this)
                    {
                        _stateMachine.ProcessEvent(SocketEvent.Opened, ea);
                    }
                };

                _socket.OnMessage += (s, ea) =>
                {
                    lock (this)
                    {
                        _stateMachine.ProcessEvent(SocketEvent.MessageReceived, ea);
                    }
                };

                _socket.OnError += (s, ea) =>
                {
                    lock (this)
                    {
                        _stateMachine.ProcessEvent(SocketEvent.Error, ea);
                    }
                };

                _socket.OnClose += (s, ea) =>
                {
                    lock (this)
                    {
                        _stateMachine.ProcessEvent(SocketEvent.Closed, ea);
                    }
                };

                _socket.Origin = HttpUtilities.AdjustEndpoint("https://streamhost.example");
                // ConnectAsync returns at once; the outcome arrives later as Opened, Error or
                // Closed.
                _socket.ConnectAsync();
        
                return SocketState.Connecting;
            }
            catch (Exception ex)
            {
                Log.Error("ActionFailed to connect to " + _serviceName + " [" + ex.Message + "].");
                // A synchronous failure here ends in Idle with no retry, so a new Start is needed.
                return SocketState.Idle;
            }
        }

        private SocketState _Authorize(SocketEvent evt, EventArgs e)
        {
            if (_cancelToken.IsCancellationRequested) return _stateMachine.CurrentState;



            var authMessageHeaders = new Dictionary<string, string>
      {
        {"Authorization", HttpUtilities.BearerToken}
      };

            // The standard headers are set on the same dictionary that carries the bearer token,
            // before it is nested under "Headers".
            HttpUtilities.SetStandardHeaders(authMessageHeaders);
      
            var authMessageBody = new Dictionary<string, Dictionary<string, string>>
      {
        {"Headers", authMessageHeaders}
      };

            // The payload has the shape {"Headers":{"Authorization":...}} and is sent as text; the
            // reply arrives as the next MessageReceived while Authorizing.
            var message = JsonConvert.SerializeObject(authMessageBody);
            _socket.SendAsync(message, null);

            return SocketState.Authorizing;
        }

        private SocketState _AuthorizeResponse(SocketEvent evt, EventArgs e)
        {
            if (_cancelToken.IsCancellationRequested) return _stateMachine.CurrentState;

            // Any parsing error, including a null args or a body that is not a
            // RealtimeAuthResponse, is caught and leaves success false.
            var args = e as MessageEventArgs;
            var success = false;

            try
            {
                using (var ms = new MemoryStream(args.RawData))
                {
                    var ser = new DataContractJsonSerializer(typeof(RealtimeAuthResponse));
                    // Only Status 200 counts as authorized; 401 or any other value is a failure.
                    success = (((RealtimeAuthResponse)ser.ReadObject(ms)).Status == 200);
                }
            }
            catch (Exception ex)
            {
                Log.Debug("Caught exception while Authorize subscribe message [" + ex.Message + "]");
            }
            if (!success)
            {
                Megaman.RealtimeAuthFailed(_serviceName);
                Log.Error("Failed to authorize client");
                // An auth failure stops instead of retrying: with a socket present, _Stop returns
                // Stopping, and the later Closed leads to Idle.
                return _Stop(evt, e);
            }
            else
            {
                Log.Info("Realtime client authorized");
                // The heartbeat starts only here, so it exists only while Connected; _Retry and
                // _Stop invalidate it.
                _healTimer = CaffeineTimer.RegisterTimer(kHealInterval, 
                    delegate (object o, EventArgs ea) {
                    _HealSocket();
                    }, System.Windows.Threading.DispatcherPriority.Normal, recurring: true);
                return SocketState.Connected;
            }
        }

        private SocketState _DispatchMessage(SocketEvent evt, EventArgs e)
        {
            // Heartbeat replies are consumed here and never reach subscribers.
            var args = e as MessageEventArgs;
            // heal heartbeat 
            if (args.Data == kHealResponse)
            {
                Log.Debug("Heal acknowledged");
                return _stateMachine.CurrentState;
            }

            Log.Debug("Receieved json string " + args.Data);

            // Bodies are parsed from RawData with DataContractJsonSerializer, so T must be a type
            // that this serializer can read.
            var ser = new DataContractJsonSerializer(typeof(T));
            try
            { 
                using (var ms = new MemoryStream(args.RawData))
                {
                    var message = (T)ser.ReadObject(ms);
                    // Use Dispatcher here to ensure that we process all messages in order they
                    // were received at the socket. 
                    // we specifically wanted to avoid a racey condition of grabbing a lock for
                    // processing asynchronously. really we should be queuing
                    // these messages up for processing. seems a bit overkill to have a whole
                    // other threadpool for processing and still have to deal with locks.
                    // for now, UI thread is not blocked waiting on a request that might return
                    // back on our socket thread.
                    App.CurrentApp.Dispatcher.BeginInvoke(new Action(
                        delegate ()
                        {
                            MessageReceived?.Invoke(message);
                        }));
                }
            }
            catch (Exception ex)
            {
                // A message that fails to parse is logged and dropped, and the connection stays
                // Connected.
                Log.Error("Realtime client [$" + _serviceName + "] failed with exception [" + ex.Message + "].");
            }
            return _stateMachine.CurrentState;
        }

        private void _HealSocket()
        {
            // Runs from the timer on the dispatcher, so it takes the same lock as the socket
            // callbacks.
            lock (this)
            {
                if (_cancelToken.IsCancellationRequested) return;

                // Nothing is sent while the socket is null between reconnects or not yet open.
                if (_socket != null && _socket.ReadyState == WebSocketState.Open)
                {
                    Log.Debug("Sending HEALZ");
                    byte[] healMessage = Encoding.UTF8.GetBytes(kHealRequest);
                    // The request goes out as UTF-8 bytes through the blocking Send, while the
                    // lock is held.
                    _socket.Send(healMessage);
                }
                else
                {
                    Log.Debug("HealSocket called for closed connection");
                }
            }
        }

        private SocketState _Stop(SocketEvent evt, EventArgs e)
        {
            // Timers are cleared before cancellation. The pending retry timer is not invalidated
            // here: in Idle its Connect has no transition, and after a new Start it only takes the
            // place of that Start's own Connect.
            _healTimer?.Invalidate();
            _healTimer = null;

            _cancelTokenSource?.Cancel();
            _cancelTokenSource?.Dispose();
            _cancelTokenSource = null;

            // When there is no socket, no Closed event will follow, so the state goes back to Idle.
            _socket?.CloseAsync();

            // Stopping waits for the socket's Closed event, which _Closed handles in that state.
            return _socket == null ? SocketState.Idle : SocketState.Stopping;
        }

        /// <summary>
        /// Disposes and clears the socket and returns to Idle, so the client can be started again.
        /// </summary>
        private SocketState _Closed(SocketEvent evt, EventArgs e)
        {
            ((IDisposable)_socket)?.Dispose();
            _socket = null;
            return SocketState.Idle;
        }

        ~RealtimeClient()
        {
            lock (this)
            {
                // The finalizer calls _Stop directly rather than through the state machine, so
                // cancellation and the socket close happen without a state change.
                _Stop(SocketEvent.Stop, null);
            }
        }
    } // RealtimeClient class 
} // solrarel namespace
