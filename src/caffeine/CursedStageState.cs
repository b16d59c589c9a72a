/*
 * Holds a broadcaster's stage description, which is serialized to and from the reaper
 * /v4/stage/{username} endpoint, and makes all the calls to that endpoint: setup, stream creation
 * with SDP offers, a repeating heartbeat, one-off updates and teardown. Every request is a PUT of
 * a serialized body to that same URL, and successful responses are deserialized back into a
 * CursedStageState. Most instance setters look up a feed by ID in PayloadInfo.Feeds and silently
 * do nothing when it is missing. CreateStream only sends a request once both feeds it names exist
 * and accept their offers, so feeds must be added first. The heartbeat, Send and StopHeartBeat
 * work on the shared BroadcastManager.CursedStageState rather than on this instance. Too many
 * heartbeat failures, or a cancelled heartbeat token, raise StreamTakeOverEvent.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace caffeine
{
  [DataContract]
  public class CursedStageState {
    /// <summary>
    /// Raised when the heartbeat ends, either after too many consecutive failures or when an
    /// iteration finds its token cancelled.
    /// </summary>
    public delegate void StreamTakeOverHandler();

    public event StreamTakeOverHandler StreamTakeOverEvent;

    public const string kFeedRolePrimary = "primary";
    public const string kFeedRoleSecondary = "secondary";
    /// <summary>
    /// With a limit of 6, the sixth failure in a row raises the take-over event instead of
    /// scheduling another attempt; any success resets the count to 0.
    /// </summary>
    private const int MAXIMUM_HEARTBEAT_FAILURES = 6;
    private int _heartbeatFailures = 0;
    /// <summary>
    /// SetupStage treats this as extra attempts after the first, so it makes up to 3 calls.
    /// CreateStream treats it as the total, so it makes up to 2.
    /// </summary>
    private const int MAX_RETRIES = 2;

    [DataMember(Name = "client", EmitDefaultValue = false)]
    internal Client ClientInfo { get; private set; } = new Client();

    [DataMember(Name = "payload", EmitDefaultValue = false)]
    internal Payload PayloadInfo { get; private set; } = new Payload();

    /// <summary>
    /// Returned by the server and copied back by the heartbeat and Send, so the next PUT carries
    /// the latest value.
    /// </summary>
    [DataMember(Name = "cursor")]
    internal string Cursor { get; set; }

    /// <summary>
    /// The heartbeat reads this as milliseconds to wait before its next PUT. It reads it from the
    /// shared state on every iteration.
    /// </summary>
    [DataMember(Name = "retry_in")]
    internal int RetryIn { get; set; }

    [DataMember(Name = "update_succeeded")]
    internal bool UpdateSucceded { get; private set; }

    /// <summary>
    /// With EmitDefaultValue off, a false value is left out of the serialized body, so the field is
    /// only sent when it is true.
    /// </summary>
    [DataMember(Name = "terminate", EmitDefaultValue = false)]
    internal bool Terminate { get; private set; }

    /// <summary>
    /// Guid's default format has four hyphens; removing them leaves 32 hex characters.
    /// </summary>
    public static string GenerateUUID() {
      return Guid.NewGuid().ToString().Replace("-", "");
    }

    public void CleanupFeeds() {
      this.PayloadInfo.Feeds = new Dictionary<string, Feed>();
    }

    /// <summary>
    /// Sets both the stream ID and the source ID to the same value. A null shepardID or a missing
    /// feed or stream leaves everything unchanged.
    /// </summary>
    public void SetShepardStreamId(string feedID, string shepardID) {
      Feed feed;
      if (shepardID != null && this.PayloadInfo.Feeds.TryGetValue(feedID, out feed) && feed != null && feed.Stream != null) {
        feed.Stream.ID = shepardID;
        feed.Stream.SourceID = shepardID;
      }
    }

    public void SetUpsertBroadcast(bool enable) {
      this.PayloadInfo.UpsertBroadcast = enable;
    }

    /// <summary>
    /// Returns false when the offer is null or the feed or its stream is missing. CreateStream uses
    /// that result to abort before making any request.
    /// </summary>
    public bool SetSDPOffer(string feedID, string offer) {
      Feed feed;
      if (offer != null && this.PayloadInfo.Feeds.TryGetValue(feedID, out feed) && feed != null && feed.Stream != null) {
        feed.Stream.SDPOffer = offer;
        return true;
      }
      return false;
    }

    public bool SetSDPAnswer(string feedID, string answer) {
      Feed feed;
      if (answer != null && this.PayloadInfo.Feeds.TryGetValue(feedID, out feed) && feed != null && feed.Stream != null) {
        feed.Stream.SDPAnswer = answer;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Unlike the other lookups, this one guards a null feedID as well, returning null in that case
    /// or when the feed or stream is missing.
    /// </summary>
    public string GetShepardURL(string feedID) {
      Feed feed;
      if (feedID != null && this.PayloadInfo.Feeds.TryGetValue(feedID, out feed) && feed != null && feed.Stream != null) {
        return feed.Stream.Url;
      }
      return null;
    }

    /// <summary>
    /// The state is marked not live and the feeds are emptied before StopHeartBeat serializes
    /// BroadcastManager.CursedStageState for teardown. That only affects the body sent when this
    /// instance is the shared one.
    /// </summary>
    public void TearDownStage() {
      this.PayloadInfo.IsLive = false;
      this.CleanupFeeds();
      this.StopHeartBeat();
    }

    public string AddFeed(bool isPrimary) {
      return this.PayloadInfo.AddFeed(this.ClientInfo, isPrimary);
    }

    public void MarkFeedAsPrimary(string feedId) {
      Feed newPrimary;
      // If the new primary feed does not exist, just do nothing.
      if (!this.PayloadInfo.Feeds.TryGetValue(feedId, out newPrimary)) {
        return;
      }

      // The feed is matched by reference to the instance found for feedId. Every other entry is
      // set to secondary, so a previous primary loses its role.
      foreach (var (key, feed) in this.PayloadInfo.Feeds) {
        if ((object)feed == (object)newPrimary) {
          feed.Role = CursedStageState.kFeedRolePrimary;
        } else {
          feed.Role = CursedStageState.kFeedRoleSecondary;
        }
      }
    }

    public void AddCapabilityToFeed(string id, string capability) {
      Feed feed;
      if (this.PayloadInfo.Feeds.TryGetValue(id, out feed)) {
        feed.Capabilities[capability] = true;
      }
    }

    /// <summary>
    /// Keeps the capability key with false instead of deleting it, so the entry stays in the map.
    /// </summary>
    public void RemoveCapabilityFromFeed(string id, string capability) {
      Feed feed;
      if (this.PayloadInfo.Feeds.TryGetValue(id, out feed)) {
        feed.Capabilities[capability] = false;
      }
    }

    /// <summary>
    /// A null or empty gameID clears the content. Otherwise the existing FeedContent is reused and
    /// only its ID is replaced.
    /// </summary>
    public void SetGameIDToFeed(string feedId, string gameID) {
      Feed feed;
      if (this.PayloadInfo.Feeds.TryGetValue(feedId, out feed)) {
        if (string.IsNullOrEmpty(gameID)) {
          feed.Content = null;
        } else {
          if (feed.Content == null) {
            feed.Content = new FeedContent(gameID);
          } else {
            feed.Content.ID = gameID;
          }
        }
      }
    }

    public void RemoveContentFromFeed(string feedID) {
      Feed feed;
      if (this.PayloadInfo.Feeds.TryGetValue(feedID, out feed)) {
        feed.Content = null;
      }
    }

    /// <summary>
    /// Retries only while the result is null, which happens on a non-success status. An exception
    /// from the request propagates out of this method. If all 3 attempts return null, the result is
    /// null.
    /// </summary>
    public static async Task<CursedStageState> SetupStage() {
      Log.Debug("Setting up stage with new reyes.");
      var result = await _ReyesSetupStage();
      for (var count = 0; result == null && count < MAX_RETRIES; count++) {
        Log.Error("Retrying to setup the stage on reyes.");
        result = await _ReyesSetupStage();
      }
      return result;
    }

    private static async Task<CursedStageState> _ReyesSetupStage() {
      Log.Debug("Setting up stage for new reyes");
      // The body is an empty serialized object, so the stage state returned comes entirely from
      // the server.
      var content = HttpUtilities.SerializeObject<object>(new object());
      var client = HttpUtilities.GetAuthorizedHttpClient();
      var url = HttpUtilities.AdjustEndpoint(Properties.Resources.http_Reaper + "/v4/stage/" + CaffeineUser.User.username);
      Log.Debug("Url to connect " + url);
      var response = await client.PutAsync(url, content);
      if (response.IsSuccessStatusCode) {
        return await HttpUtilities.DeserializeResponseContent<CursedStageState>(response);
      }
      
      Log.Error(String.Format("Reyes setting up stage failed {0}", response));
      return null;
    }

    public static async Task<ReyesResponse> CreateStream(string gameFeedId, string gameOffer, string cameraFeedId, string webcamOffer) {
      Log.Debug("Creating streams through new reyes.");
      // Works on the shared stage, not on a passed instance. Each offer must be accepted before
      // any request is made.
      var stage = BroadcastManager.CursedStageState;
      if (!stage.SetSDPOffer(gameFeedId, gameOffer)) {
        Log.Error(String.Format("Failed to set game SDP offer into cursed stage {0}", stage));
        return default(ReyesResponse);
      }

      if (!stage.SetSDPOffer(cameraFeedId, webcamOffer)) {
        Log.Error(String.Format("Failed to set camera SDP offer into cursed stage {0}", stage));
        return default(ReyesResponse);
      }

      // Ensure broadcast is created at the beginning with the first call.
      if (string.IsNullOrEmpty(stage.PayloadInfo.BroadcastID)) {
        stage.SetUpsertBroadcast(true);
      }

      var finalResult = default(ReyesResponse);
      var count = 0;
      // An out-of-capacity error is returned at once without retrying. Otherwise the loop stops
      // early when a response carries a non-empty BroadcastID; if none does, the last attempt's
      // result is returned. For example, if the first response lacks a BroadcastID and the second
      // attempt fails, the second attempt's result is returned.
      do {
        var result = await _ReyesCreateStream(stage);
        if (result.ErrorResponse != null && result.ErrorResponse.IsOutOfCapacity()) {
          return result;
        }

        count++;
        finalResult = result;
        if (result.StageResponse != null && !string.IsNullOrEmpty(result.StageResponse.PayloadInfo.BroadcastID)) {
          break;
        }
      } while (count < MAX_RETRIES);

      return finalResult;
    }

    private static async Task<ReyesResponse> _ReyesCreateStream(CursedStageState stage) {
      Log.Debug("Calling new reyes to create stream");
      // clone refers to the same instance as stage, so clearing BroadcastID and setting the upsert
      // flag change the shared stage before it is serialized.
      var clone = stage;

      // THIS IS ON PURPOSE TO ENSURE PROPER INIT!!
      // ^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^
      clone.PayloadInfo.BroadcastID = null;
      clone.SetUpsertBroadcast(true);
      var content = HttpUtilities.SerializeObject(clone);
      var client = HttpUtilities.GetAuthorizedHttpClient();
      var url = HttpUtilities.AdjustEndpoint(Properties.Resources.http_Reaper + "/v4/stage/" + CaffeineUser.User.username);
      Log.Debug("Url to connect " + url);
      var response = await client.PutAsync(url, content);
      if (response.IsSuccessStatusCode) {
        var @return = new ReyesResponse();
        @return.StageResponse = await HttpUtilities.DeserializeResponseContent<CursedStageState>(response);
        return @return;
      }
      
      // Only an out-of-capacity error body is wrapped in the result; any other failure returns the
      // default value.
      var errorResponse = await HttpUtilities.DeserializeResponseContent<ReyesErrorResponse>(response);
      if (errorResponse.IsOutOfCapacity()) {
        Log.Error(String.Format("Reyes CDN Out of capacity error {0}", errorResponse));
        return new ReyesResponse { ErrorResponse = errorResponse };
      }
      
      Log.Error(String.Format("Reyes setting up stage failed {0}", response));
      return default(ReyesResponse);
    }

    public void StartHeartBeat() {
      Log.Debug("Starting new reyes heartbeat long poll.");
      // The cancel source only gets reset when we recreate a stage
      if (_cancellationTokenSource == null) {
        _cancellationTokenSource = new CancellationTokenSource();
      }
      // _ReyesHeartBeat is async void and is not awaited, so this returns immediately. Because the
      // source is reused once cancelled, a later call on the same instance passes an
      // already-cancelled token, and the first iteration goes straight to the take-over event.
      _ReyesHeartBeat(_cancellationTokenSource.Token);
    }

    public void StopHeartBeat() {
      Log.Debug("Stopping new reyes heartbeat long poll.");
      if (_cancellationTokenSource != null) {
        // The token is not passed to the PUT or the delay, so cancelling doesn't interrupt them.
        // The loop only sees the cancellation at the start of its next iteration, where it raises
        // StreamTakeOverEvent.
        _cancellationTokenSource.Cancel();
      }
      Log.Debug("Tearing down Reyes.");
      // Not awaited. The teardown PUT runs in the background and logs its own outcome.
      _ReyesTearDown(BroadcastManager.CursedStageState);
    }

    /// <summary>
    /// Each iteration checks the token, PUTs the shared state and passes the outcome to
    /// _heartbeatResult. The deferred action then waits RetryIn milliseconds and calls this method
    /// again, forming a chain rather than a loop. A thrown exception counts as a failure, just like
    /// a non-success status.
    /// </summary>
    private async void _ReyesHeartBeat(CancellationToken ct) {
      if (!ct.IsCancellationRequested) {

        // This is broken down to a delegate so we can still call same heart beat after
        // grabbing the cursor and the delay.
        Action heartbeatAction = async () => {
          // heartbeat should continue to emit same cursed stage state.
          if (BroadcastManager.CursedStageState != null) {
            await Task.Delay(TimeSpan.FromMilliseconds(BroadcastManager.CursedStageState.RetryIn));
            _ReyesHeartBeat(ct);
          }
        };
        
        try {
          var content = HttpUtilities.SerializeObject(BroadcastManager.CursedStageState);
          var client = HttpUtilities.GetAuthorizedHttpClient();
          var url = HttpUtilities.AdjustEndpoint(Properties.Resources.http_Reaper + "/v4/stage/" + CaffeineUser.User.username);
          Log.Debug("Heartbeating to new reyes " + url);
          var response = await client.PutAsync(url, content);
          if (response.IsSuccessStatusCode) {
            var cursedStageState = await HttpUtilities.DeserializeResponseContent<CursedStageState>(response);
            if (BroadcastManager.CursedStageState != null) {
              // Only the cursor is taken from the response; its other fields are ignored.
              BroadcastManager.CursedStageState.Cursor = cursedStageState.Cursor;
            }
            _heartbeatResult(true, heartbeatAction);
          } else {
            _heartbeatResult(false, heartbeatAction);
            Log.Error(String.Format("Reyes heartbeat long poll failed {0}", response));
          }
        } catch (Exception ex) {
          Log.Error(String.Format("Reyes heartbeat long poll caught exception. {0}", ex));
          _heartbeatResult(false, heartbeatAction);
        }
      } else {
        Log.Debug("Heart beat token expired, so performing a take over event to reset the broadcast.");
        this.StreamTakeOverEvent?.Invoke();
      }
    }

    private CancellationTokenSource _cancellationTokenSource;

    /// <summary>
    /// On failure it increments the counter and either schedules the next iteration or, at the
    /// limit, raises the take-over event and schedules nothing, which ends the chain. For example,
    /// five failures followed by a success leave the counter at 0.
    /// </summary>
    private void _heartbeatResult(bool success, Action action) {
      if (success) {
        Log.Info("New Reyes heartbeat succeeded for");
        _heartbeatFailures = 0;
        // Defer the action, so we can get off the HTTP thread.
        ThreadUtilities.Defer(action);
      } else {
        _heartbeatFailures += 1;
        if (_heartbeatFailures >= MAXIMUM_HEARTBEAT_FAILURES) {
          Log.Info("New Reyes heartbeat reached the maximum number of failures");
          this.StreamTakeOverEvent?.Invoke();
        } else {
          ThreadUtilities.Defer(action);
        }
      }
    }

    /// <summary>
    /// Failures and exceptions are logged and never rethrown, because callers do not await this
    /// method.
    /// </summary>
    private static async Task _ReyesTearDown(CursedStageState stage) {
      Log.Debug("Calling new reyes to tear down the stage");
      try {
        var content = HttpUtilities.SerializeObject(stage);
        var client = HttpUtilities.GetAuthorizedHttpClient();
        var url = HttpUtilities.AdjustEndpoint(Properties.Resources.http_Reaper + "/v4/stage/" + CaffeineUser.User.username);
        var response = await client.PutAsync(url, content);
        if (response.IsSuccessStatusCode) {
          Log.Debug(String.Format("Reyes tear down successfully {0}", response));
        } else {
          Log.Error(String.Format("Reyes tear down failed {0}", response));
        }
      } catch (Exception ex) {
        Log.Error(String.Format("Cannot perform tear down execution due to exception. {0}", ex));
      }
    }

    /// <summary>
    /// async void, so the caller can't await it or see an error. Exceptions are logged, and on
    /// success only the Cursor is copied into the shared state.
    /// </summary>
    public async void Send() {
      Log.Debug("Doing a one time update to reyes stage");
      try {
        var content = HttpUtilities.SerializeObject(BroadcastManager.CursedStageState);
        var client = HttpUtilities.GetAuthorizedHttpClient();
        var url = HttpUtilities.AdjustEndpoint(Properties.Resources.http_Reaper + "/v4/stage/" + CaffeineUser.User.username);
        var response = await client.PutAsync(url, content);
        if (response.IsSuccessStatusCode) {
          var cursedStageState = await HttpUtilities.DeserializeResponseContent<CursedStageState>(response);

          var currentCursedStageState = BroadcastManager.CursedStageState;
          if (currentCursedStageState != null) {
            currentCursedStageState.Cursor = cursedStageState.Cursor;
          }
          Log.Debug(String.Format("Reyes updated successfully {0}", response));
        } else {
          Log.Error(String.Format("Reyes update failed {0}", response));
        }
      } catch (Exception ex) {
        Log.Error(String.Format("Cannot perform reyes update due to exception. {0}", ex));
      }
    }
  }
}
