/*
 * Talks to a stream's Shepard endpoint over HTTP. It sends ICE candidates with a PUT to the update
 * URL and keeps a heartbeat long poll running against that URL plus '/heartbeat'. Both URLs come
 * from ShepardInfo.ShepardUrl, which starts out null and needs to be set before either call.
 * StartHeartbeat begins a chain of rounds: each POSTs an empty object and then schedules the next
 * round five seconds later. Consecutive failures are counted in shared state, and six in a row
 * raise StreamFailure and end the chain.
 */
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace caffeine
{
    /// <summary>
    /// Per-stream connection data; ShepardUrl is the base from which both request URLs are built.
    /// </summary>
    public class ShepardInfo
    {
        public string StreamId { get; set; }
        public string ShepardUrl { get; set; }
    }

    class ReyesShepardClient
    {
        private static Random _random = new Random();
        public delegate void ConnectionQualityDelegate();
        public delegate void OnStreamFailure();
        /// <summary>
        /// Both events carry no data. ConnectionQualityEvent fires for each heartbeat reply
        /// reporting POOR quality, and StreamFailure fires when the consecutive failure limit is
        /// reached.
        /// </summary>
        public event ConnectionQualityDelegate ConnectionQualityEvent;
        public event OnStreamFailure StreamFailure;

        /// <summary>
        /// One ICE candidate, using the field names of the WebRTC candidate object.
        /// </summary>
        [DataContract]
        public class ICECandidate
        {
            [DataMember(Name = "candidate")]
            public string Candidate { get; set; }
            [DataMember(Name = "sdpMLineIndex")]
            public ulong SdpMLineIndex { get; set; }
            [DataMember(Name = "sdpMid")]
            public string SdpMid { get; set; }
        }

        /// <summary>
        /// Request body for the update PUT: the candidates listed under ice_candidates.
        /// </summary>
        [DataContract]
        private class TrickleRequestData
        {
            [DataMember(Name = "ice_candidates")]
            public ICECandidate[] iceCandidates { get; set; }
        }

        /// <summary>
        /// Reply to the PUT, including separate heartbeat and updates addresses under urls. The
        /// request URLs in this class are built from ShepardInfo instead.
        /// </summary>
        [DataContract]
        public class TrickleResponseData
        {
            [DataMember(Name = "id")]
            public string ID { get; set; }

            [DataMember(Name = "stage_id")]
            public string StageId { get; set; }
            
            [DataMember(Name = "urls")]
            public ShepardURL ShepardURL { get; set; }
        }

        [DataContract]
        public class ShepardURL
        {
            [DataMember(Name = "heartbeat")]
            public string HeartBeat { get; set; }
            [DataMember(Name = "updates")]
            public string Updates { get; set; }
        }

        [DataContract]
        public class HeartbeatResponseData
        {
            [DataMember(Name = "id")]
            public string Id { get; set; }

            [DataMember(Name = "stage_id")]
            public string StageId { get; set; }

            [DataMember(Name = "connection_quality")]
            public string ConnectionQuality { get; set; }

            /// <summary>
            /// Carried as a string, not a bool; only ConnectionQuality is read by the heartbeat.
            /// </summary>
            [DataMember(Name = "is_ready_for_viewing")]
            public string IsReadyForViewing { get; set; }

        }

        public string Identifier { get; private set; }
        /// <summary>
        /// Counts consecutive heartbeat failures. Any success resets it to 0, and it is compared
        /// against MAXIMUM_HEARTBEAT_FAILURES.
        /// </summary>
        private int _heartbeatFailures = 0;
        /// <summary>
        /// Its token goes to every heartbeat round; Dispose cancels it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public ShepardInfo ShepardInfo;

        private Task _heartbeatTask;
        /// <summary>
        /// Wait between the end of one heartbeat round and the start of the next, after success or
        /// failure alike.
        /// </summary>
        private const int HEARTBEAT_BACKOFF_DURATION = 5000; // Milliseconds
        private const int MAXIMUM_HEARTBEAT_FAILURES = 6;
        /// <summary>
        /// Applied as the client timeout for both the PUT and each heartbeat POST.
        /// </summary>
        private const double CDN_HTTP_TIMEOUT = 5.0; //seconds
        private const int MAXIMUM_START_STREAM_ATTEMPTS = 5;


        public ReyesShepardClient(string identifier)
        {            
            this.Identifier = identifier;
            this.ShepardInfo = new ShepardInfo();
        }        

        /// <summary>
        /// Each request gets a client from HttpUtilities with the 5-second timeout set, so a
        /// stalled call fails instead of holding up the long poll.
        /// </summary>
        private HttpClient _httpClient()
        {
            HttpClient httpClient = HttpUtilities.GetAuthorizedHttpClient();
            httpClient.Timeout = TimeSpan.FromSeconds(CDN_HTTP_TIMEOUT);
            return httpClient;
        }        

        public string GetUpdateURL()
        {
            // ShepardInfo is set in the constructor, so null here only follows a later
            // reassignment. The URL inside it may still be null.
            if (this.ShepardInfo == null)
            {
                return null;
            }
            return this.ShepardInfo.ShepardUrl;
        }

        public string GetHeartBeatURL()
        {
            if (this.ShepardInfo == null)            
            {
                return null;
            }
            // A ShepardUrl of U yields U/heartbeat; a null ShepardUrl interpolates as empty,
            // giving just /heartbeat.
            return $"{this.ShepardInfo.ShepardUrl}/heartbeat";
        }
        
        /// <summary>
        /// Returns the parsed reply on a success status; otherwise it logs the body and returns
        /// null. Exceptions from the request, including the timeout, are not caught here and reach
        /// the caller.
        /// </summary>
        public async Task<TrickleResponseData> TrickleIceCandidates(string stageID, ICECandidate[] iceCandidates)
        {
            var trickleRequestData = new TrickleRequestData
            {
                iceCandidates = iceCandidates
            };
            var content = HttpUtilities.SerializeObject(trickleRequestData);            
            string putUrl = GetUpdateURL();
            HttpResponseMessage response = await _httpClient().PutAsync(putUrl, content);
            if (!response.IsSuccessStatusCode)
            {
                string body = await response.Content.ReadAsStringAsync();
                Log.Error($"Failed to register stream. Status code {response.StatusCode}. Response body: {body}");
                return null;
            }
            return await HttpUtilities.DeserializeResponseContent<TrickleResponseData>(response);
        }

        public void StartHeartbeat()
        {
            Log.Debug("Starting CDN heartbeat long poll.");
            // The first round runs synchronously up to its first await. The stored task covers
            // only that round; later rounds run from the deferred action.
            _heartbeatTask = _ShepardHeartbeat(_cancellationTokenSource.Token);
        }

        private async Task _ShepardHeartbeat(CancellationToken ct)
        {
            // The token is checked only here, at the start of each round. A round already in its
            // delay or request still finishes after cancellation, and the chain stops at the next
            // entry.
            if (ct.IsCancellationRequested)
            {
                Log.Debug("Exiting Shepard heartbeat long poll due to cancellation.");
                return;
            }

            // Each round schedules the next one through this action instead of looping, so the
            // chain goes on only while _heartbeatResult keeps deferring it.
            var heartbeatAction = new Action(async () => {
                await Task.Delay(HEARTBEAT_BACKOFF_DURATION);
                await _ShepardHeartbeat(ct);
            });

            try
            {
                // The heartbeat carries no data, so an empty object is serialized as its body.
                var content = HttpUtilities.SerializeObject(new object());
                HttpResponseMessage response = await _httpClient().PostAsync(this.GetHeartBeatURL(), content);
                if (response.IsSuccessStatusCode)
                {
                    // The next round is scheduled only after the body is handled, so an exception
                    // here counts as a failure and schedules a single next round.
                    var heartbeatResponse = await HttpUtilities.DeserializeResponseContent<HeartbeatResponseData>(response);
                    _heartbeatConnectionQuality(heartbeatResponse?.ConnectionQuality);
                    _heartbeatResult(true, heartbeatAction);
                }
                else
                {
                    string body = await response.Content.ReadAsStringAsync();
                    // The count logged here is the one before this failure, because
                    // _heartbeatResult increments it afterwards.
                    Log.Error($"Shepard heartbeat request failed with HTTP status code {response.StatusCode}. Failure: {_heartbeatFailures}. Response body: {body}");
                    _heartbeatResult(false, heartbeatAction);
                }                
            }
            catch (Exception exception)
            {
                Log.Error($"Shepard heartbeat long poll caught exception. {exception}");
                // Timeouts and network errors arrive here and count as failures, the same as a
                // non-success status.
                _heartbeatResult(false, heartbeatAction);
            }
        }        

        /// <summary>
        /// Example: failures one to five each reschedule the next round. The sixth reaches
        /// MAXIMUM_HEARTBEAT_FAILURES, raises StreamFailure and schedules nothing more. A single
        /// success in between resets the count to 0.
        /// </summary>
        private void _heartbeatResult(bool success, Action action)
        {
            if (success)
            {
                Log.Info("Shepard heartbeat succeeded for " + this.Identifier);
                _heartbeatFailures = 0;
                ThreadUtilities.Defer(action);
            }
            else
            {
                _heartbeatFailures++;                
                if (_heartbeatFailures == 1)
                {
                    Log.Error("Shepard heartbeat failed for " + this.Identifier + " stream.");
                }
                else
                {
                    Log.Error($"Shepard heartbeat failed again for {this.Identifier} stream. Consecutive failure #{_heartbeatFailures}");
                }

                if (_heartbeatFailures >= MAXIMUM_HEARTBEAT_FAILURES)
                {
                    this.StreamFailure?.Invoke();
                }
                else
                {
                    ThreadUtilities.Defer(action);
                }
            }
        }

        /// <summary>
        /// The comparison is exact; any other value, including null from an empty reply, is
        /// ignored.
        /// </summary>
        private void _heartbeatConnectionQuality(string connectionQuality)
        {
            if (connectionQuality == "POOR")
            {
                this.ConnectionQualityEvent?.Invoke();
            }
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// disposedValue makes repeat calls do nothing, so the token source is cancelled and
        /// disposed only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _cancellationTokenSource.Cancel();
                    _cancellationTokenSource.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
