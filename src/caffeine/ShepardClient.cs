/*
 * Registers a broadcast stream through the API's broadcasts endpoint, sends its ICE candidates and
 * keeps it alive with a periodic heartbeat. StartStream posts the offer and stores the response.
 * GetID, TrickleIceCandidates and the heartbeat all reuse that response's id and signed payload,
 * so StartStream must succeed before the others run. StartHeartbeat starts a loop that reschedules
 * itself, reports POOR connection quality through ConnectionQualityEvent and raises StreamFailure
 * after too many failed beats in a row. Dispose cancels the token that the loop checks before each
 * beat.
 */
using System;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace caffeine
{
    class ShepardClient : IDisposable
    {
        /// <summary>
        /// Delay before the next heartbeat, applied after each result whether it succeeded or
        /// failed.
        /// </summary>
        private const int HEARTBEAT_BACKOFF_DURATION = 5000; // milliseconds
        /// <summary>
        /// Limit on consecutive failed beats, checked in _heartbeatResult.
        /// </summary>
        private const int MAXIMUM_HEARTBEAT_FAILURES = 6;
        /// <summary>
        /// Applied to every HTTP client this class uses. A request that runs past it surfaces as
        /// TaskCanceledException, which StartStream counts as a failed attempt.
        /// </summary>
        private const double CDN_HTTP_TIMEOUT = 5.0; // seconds
        private const int MAXIMUM_START_STREAM_ATTEMPTS = 5;
        private static Random _random = new Random();

        [DataContract]
        private class RegisterStreamRequestData
        {
            [DataMember(Name = "offer")]
            public String offer;

            [DataMember(Name = "stage_id")]
            public String stageID;

            [DataMember(Name = "video_codec")]
            public String videoCodec;

            [DataMember(Name = "shepard_host")]
            public String shepardHost;
        };

        /// <summary>
        /// Server reply to stream registration. The id builds the per-stream URLs, and
        /// signedPayload is sent back on trickle and heartbeat requests.
        /// </summary>
        [DataContract]
        public class RegisterStreamResponseData
        {
            [DataMember]
            public String id;

            [DataMember(Name = "answer")]
            public String answer;

            [DataMember(Name = "signed_payload")]
            public String signedPayload;

            public string UpdateURL()
            {
                return string.Format("{0}/v2/broadcasts/streams/{1}", Properties.Resources.http_API, id);
            }

            public string HeartbeatURL()
            {
                return string.Format("{0}/v2/broadcasts/streams/{1}/heartbeat", Properties.Resources.http_API, id);
            }

            /// <summary>
            /// Decodes the middle dot-separated segment of the signed payload and is used only for
            /// logging. URL-safe Base64 characters are mapped and the padding restored before
            /// decoding.
            /// </summary>
            public string ShepardEndpoints()
            {
                if (signedPayload == null || !signedPayload.Contains("."))
                    return null;
                String[] components = signedPayload.Split('.');
                if (components.Length < 2)
                    return null;
                var segment = components[1].Replace('-', '+').Replace('_', '/');
                // Base64 needs a length that is a multiple of four. A 10-character segment gets (4
                // - 10 % 4) % 4 = 2 '=' characters added, while an 8-character one gets (4 - 0) %
                // 4 = 0.
                var decodedBytes = Convert.FromBase64String(segment.PadRight(segment.Length + (4 - segment.Length % 4) % 4, '='));
                return Encoding.UTF8.GetString(decodedBytes);
            }
        };

        /// <summary>
        /// Candidate fields serialized under their own member names and sent in batches by
        /// TrickleIceCandidates.
        /// </summary>
        [DataContract]
        public class ICECandidate
        {
            [DataMember]
            public string candidate;

            [DataMember]
            public ulong sdpMLineIndex;

            [DataMember]
            public string sdpMid;
        }
        ;

        [DataContract]
        private class TrickleRequestData
        {
            [DataMember(Name = "ice_candidates")]
            public ICECandidate[] iceCandidates;

            [DataMember(Name = "signed_payload")]
            public String signedPayload;
        }

        [DataContract]
        public class HeartbeatRequestData
        {
            [DataMember(Name = "signed_payload")]
            public String signedPayload;
        }

        /// <summary>
        /// _heartbeatConnectionQuality compares connection_quality against "POOR" and ignores any
        /// other value.
        /// </summary>
        [DataContract]
        public class HeartbeatResponseData
        {
            [DataMember(Name = "connection_quality")]
            public String connectionQuality;
        }
        public delegate void ConnectionQualityDelegate();
        public event ConnectionQualityDelegate ConnectionQualityEvent;

        public delegate void OnStreamFailure();
        public event OnStreamFailure StreamFailure;

        public String Identifier { get; private set; }

        /// <summary>
        /// Counts consecutive failed beats and is reset to zero by any success.
        /// </summary>
        private int _heartbeatFailures = 0;
        /// <summary>
        /// Set by StartStream on any success status, even when the answer is null. GetID,
        /// TrickleIceCandidates and the heartbeat read it, and the last two dereference it without
        /// a null check.
        /// </summary>
        private RegisterStreamResponseData createResponse;

        CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        Task _heartbeatTask;

        public ShepardClient(string identifier)
        {
            Identifier = identifier;
        }

        /// <summary>
        /// Gets an authorized client for each request and caps its timeout at CDN_HTTP_TIMEOUT
        /// seconds.
        /// </summary>
        private HttpClient _httpClient()
        {
            var httpClient = HttpUtilities.GetAuthorizedHttpClient();
            httpClient.Timeout = TimeSpan.FromSeconds(CDN_HTTP_TIMEOUT);
            return httpClient;
        }

        /// <summary>
        /// Tries up to five times. Timeouts, transport errors and non-success statuses each use one
        /// attempt and retry at once with no delay, while a success status ends the loop. A success
        /// whose answer is missing returns null without retrying, and running out of attempts also
        /// returns null.
        /// </summary>
        public async Task<RegisterStreamResponseData> StartStream(string stageID, string offer)
        {
            string reyesEndpoint = string.Format("{0}/v2/broadcasts/streams", Properties.Resources.http_API);

            var attempt = 0;
            while (attempt < MAXIMUM_START_STREAM_ATTEMPTS)
            {
                var content = HttpUtilities.SerializeObject(new RegisterStreamRequestData
                {
                    offer = offer,
                    stageID = stageID,
                    videoCodec = "h264",
                    shepardHost = AppConfig.SharedInstance.ShepardHost,
                });

                HttpResponseMessage response;
                try
                {
                    response = await _httpClient().PostAsync(reyesEndpoint, content);
                }
                catch (System.Threading.Tasks.TaskCanceledException)
                {
                    Log.Error("Reyes Shepard Proxy - REQUEST TIMED OUT.");
                    attempt++;
                    continue;
                }
                catch (System.Net.Http.HttpRequestException)
                {
                    Log.Error("Reyes Shepard Proxy - REQUEST FAILED.");
                    attempt++;
                    continue;
                }

                if (response != null)
                {
                    if (response.IsSuccessStatusCode)
                    {
                        // Stored before the answer check, so GetID returns this id even when the
                        // null-answer branch below reports failure.
                        createResponse = await HttpUtilities.DeserializeResponseContent<RegisterStreamResponseData>(response);
                        if (createResponse.answer == null)
                        {
                            var responseBody = await response.Content.ReadAsStringAsync();
                            Log.Error(string.Format("Reyes Shepard Proxy - REQUEST FAILED.  Got null answer. StatusCode={0}.  Response Body: {1}", response.StatusCode, responseBody));
                            return null;
                        }
                        else
                        {
                            return createResponse;
                        }
                    }
                    else
                    {
                        var responseBody = await response.Content.ReadAsStringAsync();
                        Log.Error(string.Format("Reyes Shepard Proxy - REQUEST FAILED. StatusCode={0}.  Response Body: {1}", response.StatusCode, responseBody));
                    }
                }
                // Only non-success statuses reach here, because the exception paths increment the
                // count and continue on their own.
                ++attempt;
            }

            return null;
        }

        /// <summary>
        /// Returns null until StartStream has stored a response.
        /// </summary>
        public string GetID()
        {
            if (createResponse == null)
            {
                return null;
            }
            else
            {
                return createResponse.id;
            }
        }

        /// <summary>
        /// Sends the candidates and the stored signed payload to the stream's update URL with PUT.
        /// Returns the server's parsed reply, or null on a non-success status.
        /// </summary>
        public async Task<RegisterStreamResponseData> TrickleIceCandidates(string stageID, ICECandidate[] iceCandidates)
        {
            var content = HttpUtilities.SerializeObject(new TrickleRequestData
            {
                iceCandidates = iceCandidates,
                signedPayload = createResponse.signedPayload,
            });

            var response = await _httpClient().PutAsync(createResponse.UpdateURL(), content);
            if (!response.IsSuccessStatusCode)
            {
                var responseBody = await response.Content.ReadAsStringAsync();
                Log.Error(string.Format("Failed to register stream. Status code {0}. Response body: {1}", response.StatusCode, responseBody));
                return null;
            }

            var responseData = await HttpUtilities.DeserializeResponseContent<RegisterStreamResponseData>(response);

            return responseData;
        }

        /// <summary>
        /// Runs the first beat immediately, and each beat schedules the next itself. One call keeps
        /// the loop going until cancellation or StreamFailure.
        /// </summary>
        public void StartHeartbeat()
        {
            Log.Debug("Starting CDN heartbeat long poll.");
            _heartbeatTask = _ShepardHeartbeat(_cancellationTokenSource.Token);
        }

        /// <summary>
        /// One heartbeat: posts the signed payload to the stream's heartbeat URL, reports
        /// connection quality on success, and passes the outcome to _heartbeatResult along with
        /// heartbeatAction. Cancellation is checked only on entry, so a request already in flight
        /// finishes and only the following beat exits.
        /// </summary>
        private async Task _ShepardHeartbeat(CancellationToken ct)
        {
            if (!ct.IsCancellationRequested)
            {
                // Wrapped as an Action so _heartbeatResult can defer the next beat through
                // ThreadUtilities without awaiting it. The action waits HEARTBEAT_BACKOFF_DURATION
                // before calling this method again.
                Action heartbeatAction = async () =>
                {
                    await Task.Delay(HEARTBEAT_BACKOFF_DURATION);
                    await _ShepardHeartbeat(ct);
                };

                try
                {
                    var content = HttpUtilities.SerializeObject(new HeartbeatRequestData
                    {
                        signedPayload = createResponse.signedPayload
                    });

                    var response = await _httpClient().PostAsync(createResponse.HeartbeatURL(), content);

                    if (response.IsSuccessStatusCode)
                    {
                        // The next beat is scheduled only after the body is handled, so an
                        // exception here counts as a failure and schedules a single next beat.
                        var responseData = await HttpUtilities.DeserializeResponseContent<HeartbeatResponseData>(response);
                        _heartbeatConnectionQuality(responseData?.connectionQuality);
                        _heartbeatResult(true, heartbeatAction);
                    }
                    else
                    {
                        var responseBody = await response.Content.ReadAsStringAsync();
                        Log.Error(string.Format("Shepard heartbeat request failed with HTTP status code {0}. Failure: {1}. Response body: {2}", response.StatusCode, _heartbeatFailures, responseBody));
                        Log.Error(string.Format("Shepard signed payload from create request: {0}", createResponse.ShepardEndpoints()));
                        _heartbeatResult(false, heartbeatAction);
                    }
                }
                catch (Exception ex)
                {
                    // Catches request exceptions and timeouts, and also errors raised while
                    // parsing a successful reply. Each one counts as one failure.
                    Log.Error(string.Format("Shepard heartbeat long poll caught exception. {0}", ex));
                    _heartbeatResult(false, heartbeatAction);
                }
            }
            else
            {
                Log.Debug("Exiting Shepard heartbeat long poll due to cancellation.");
            }
        }

        /// <summary>
        /// A success resets the failure count and schedules the next beat. A failure increments the
        /// count and reschedules while it stays below MAXIMUM_HEARTBEAT_FAILURES; once the count
        /// reaches the limit, StreamFailure is raised and no further beat is scheduled. With the
        /// limit of 6, five failures in a row keep retrying, the sixth ends the loop, and a success
        /// at any point before that restarts the count at zero.
        /// </summary>
        private void _heartbeatResult(Boolean success, Action action)
        {
            if (success)
            {
                Log.Info(string.Format("Shepard heartbeat succeeded for {0}", Identifier));
                _heartbeatFailures = 0;
                ThreadUtilities.Defer(action);
            }
            else
            {
                _heartbeatFailures++;

                if (_heartbeatFailures == 1)
                {
                    Log.Error(string.Format("Shepard heartbeat failed for {0} stream.", Identifier));
                }
                else
                {
                    Log.Error(string.Format("Shepard heartbeat failed again for {0} stream. Consecutive failure #{1}", Identifier, _heartbeatFailures));
                }

                // if we haven't crossed our threshold of consecutive failures, keep trying.
                if (_heartbeatFailures < MAXIMUM_HEARTBEAT_FAILURES)
                {
                    ThreadUtilities.Defer(action);
                }
                else
                {
                    StreamFailure?.Invoke();
                }
            }
        }

        /// <summary>
        /// Only the exact string "POOR" raises ConnectionQualityEvent. Null, other values and other
        /// letter cases do nothing, and no event marks a return to good quality.
        /// </summary>
        private void _heartbeatConnectionQuality(String connectionQuality)
        {
            if (connectionQuality == "POOR")
            {
                ConnectionQualityEvent?.Invoke();
            }
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Cancels the heartbeat token before disposing its source, so the loop's next entry check
        /// sees the cancellation. Later calls do nothing.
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
