/*
 * Holds the local stage state and pushes it as JSON, wrapped under "v2", to the stage details
 * endpoint. The state covers on-air state, session, title, game, host connection quality and the
 * registered streams with their audio and video capabilities. UpdateClients sends once and, unless
 * told not to, repeats every three seconds on a timer. Every stream mutator except
 * SetShepardStreamId stops that timer, so callers must call UpdateClients again after changing
 * streams. Only streams with at least one capability are sent; a POST creates the session and
 * later sends use PUT.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.Serialization;

namespace caffeine
{
    /// <summary>
    /// Extension that gives the JSON key for a capability. Any value other than Audio or Video maps
    /// to an empty string.
    /// </summary>
    internal static class StreamCapabiltyUtils
    {
        internal static string CapabilityAsString(this StreamCapability capability)
        {
            switch (capability)
            {
                case StreamCapability.Audio:
                    return "audio";
                case StreamCapability.Video:
                    return "video";
                default:
                    return string.Empty;
            }
        }
    }

    [DataContract]
    internal class StageState
    {
        public const string kStreamTypePrimary = "primary";
        public const string kStreamTypeSecondary = "secondary";

        /// <summary>
        /// Period of the repeating send started by UpdateClients.
        /// </summary>
        private static TimeSpan kSendStateInterval = TimeSpan.FromSeconds(3);

        private const string kConnectionQualityGood = "GOOD";
        private const string kConnectionQualityPoor = "POOR";

        /// <summary>
        /// The repeating send timer, or null while stopped. _StopTimer guards it with lock(this).
        /// </summary>
        private CaffeineTimer _timer;

        [DataContract]
        public class DetailsResponseData
        {
            [DataMember(Name = "session_id")]
            public string SessionID;

        }

        /// <summary>
        /// _SendStateAsJson treats Terminate set to true as a stream take-over.
        /// </summary>
        [DataContract]
        public class DetailsErrorResponseData
        {
            [DataMember(Name = "terminate")]
            public Boolean Terminate;
        }

        public delegate void StreamTakeOverHandler();
        public event StreamTakeOverHandler StreamTakeOverEvent;

        [DataMember(Name = "state")]
        public string State { get; set; } = "OFFLINE";

        /// <summary>
        /// Null until a successful send stores the returned session_id. Once it is set, later sends
        /// switch from POST to PUT.
        /// </summary>
        [DataMember(Name = "session_id")]
        public string SessionID { get; set; }

        /// <summary>
        /// Read from Broadcast.Name each time the state is serialized.
        /// </summary>
        [DataMember(Name = "title")]
        public string Title
        {
            get
            {
                return Broadcast.Name;
            }
            set
            {
                // Here to satisfy Caffeine's view model.
            }
        }

        [DataMember(Name = "game_id")]
        public string GameID { get; set; }

        /// <summary>
        /// Recomputed from BroadcastManager.Broadcast.NetworkGood just before each send, as GOOD or
        /// POOR.
        /// </summary>
        [DataMember(Name = "host_connection_quality")]
        private string _hostConnectionQuality;

        /// <summary>
        /// All registered streams keyed by their local ID, including streams with no capabilities.
        /// </summary>
        private Dictionary<string, _Stream> _streams = new Dictionary<string, _Stream>();

        /// <summary>
        /// Wraps the state so the JSON body has the form {"v2": state}.
        /// </summary>
        [DataContract]
        private class _V2Payload
        {
            [DataMember(Name = "v2")]
            internal StageState stageState;

            public _V2Payload(StageState state) { stageState = state; }
        }

        /// <summary>
        /// Serialized copy of the streams, rebuilt from _streams before each send and keeping only
        /// streams that have a capability.
        /// </summary>
        [DataMember(Name = "streams")]
        private List<_Stream> Streams = new List<_Stream>();

        [DataContract]
        private class _Stream
        {
            /// <summary>
            /// Holds both "video" and "audio" keys once constructed or reset, which
            /// HasAnyCapabilities needs so it can index them without a missing-key error.
            /// </summary>
            [DataMember(Name = "capabilities")]
            internal Dictionary<string, bool> Capabilities = new Dictionary<string, bool>();

            /// <summary>
            /// A new stream starts with both capabilities off. Its Shepard ID equals the local ID
            /// until SetShepardStreamId replaces it.
            /// </summary>
            internal _Stream(string id, string label, bool primary)
            {
                ID = id;
                ShepardID = id;
                Label = label;
                StreamType = primary ? StageState.kStreamTypePrimary : StageState.kStreamTypeSecondary;
                Capabilities[StreamCapabiltyUtils.CapabilityAsString(StreamCapability.Video)] = false;
                Capabilities[StreamCapabiltyUtils.CapabilityAsString(StreamCapability.Audio)] = false;
            }

            /// <summary>
            /// Local key that is not serialized; the JSON "id" field carries ShepardID instead.
            /// </summary>
            internal string ID { get; private set; }

            [DataMember(Name = "id")]
            internal string ShepardID { get; set; }

            internal void AddCapability(StreamCapability capability)
            {
                lock (this)
                {
                    var capabilityKey = capability.CapabilityAsString();
                    Capabilities[capabilityKey] = true;
                }
            }

            internal void RemoveCapability(StreamCapability capability)
            {
                lock (this)
                {
                    var capabilityKey = capability.CapabilityAsString(); ;
                    Capabilities[capabilityKey] = false;
                }
            }

            internal void RemoveAllCapabilities()
            {
                lock (this)
                {
                    // Replaces the dictionary rather than clearing it, then restores both keys set
                    // to false.
                    Capabilities = new Dictionary<string, bool>();
                    Capabilities[StreamCapabiltyUtils.CapabilityAsString(StreamCapability.Video)] = false;
                    Capabilities[StreamCapabiltyUtils.CapabilityAsString(StreamCapability.Audio)] = false;
                }
            }

            public Boolean HasAnyCapabilities()
            {
              return Capabilities[StreamCapabiltyUtils.CapabilityAsString(StreamCapability.Video)] ||
                  Capabilities[StreamCapabiltyUtils.CapabilityAsString(StreamCapability.Audio)];
            }

            [DataMember(Name = "label")]
            internal string Label { get; private set; }

            [DataMember(Name = "type")]
            internal string StreamType { get; set; }

            public override string ToString()
            {
                return string.Format("[{0}] [{1}] [{2}]", ID, StreamType, Capabilities);
            }
        }

        /// <summary>
        /// Stops any running timer first, so each call replaces the timer rather than adding
        /// another. It then sends the state right away and, unless once is true, registers a
        /// repeating send every kSendStateInterval.
        /// </summary>
        public void UpdateClients(bool once = false)
        {
            _StopTimer();
            _SendStateAsJson(this, EventArgs.Empty);
            if (!once)
            {
                _timer = CaffeineTimer.RegisterTimer(kSendStateInterval, _SendStateAsJson, System.Windows.Threading.DispatcherPriority.Normal, true, true);
            }
        }

        private void _StopTimer()
        {
            lock (this)
            {
                if (_timer != null)
                {
                    _timer.Invalidate();
                    _timer = null;
                }
            }
        }

        /// <summary>
        /// Clears every stream's capabilities so the final send carries an empty streams list, then
        /// sends once without restarting the timer.
        /// </summary>
        public void StopUpdates()
        {
            lock (this)
            {
                _StopTimer();
                foreach (KeyValuePair<string, _Stream> kv in _streams)
                {
                    kv.Value.RemoveAllCapabilities();
                }
                UpdateClients(true);
            }
        }

        /// <summary>
        /// Takes the next ID from the current count, so the first stream is "1" and the second is
        /// "2". A primary stream demotes every existing stream to secondary. The timer is stopped,
        /// so the change goes out only on the next UpdateClients.
        /// </summary>
        public string AddStream(string label, bool primary)
        {
            _StopTimer();
            var newStream = new _Stream(string.Format("{0}", _streams.Count + 1), label, primary);
            if (primary)
            {
                foreach (var kvPair in _streams)
                {
                    kvPair.Value.StreamType = kStreamTypeSecondary;
                }
            }
            _streams[newStream.ID] = newStream;
            return newStream.ID;
        }

        /// <summary>
        /// Unknown stream IDs are ignored, and the change is sent only after UpdateClients restarts
        /// sending.
        /// </summary>
        public void AddCapabilityToStream(string streamID, StreamCapability capability)
        {
            _StopTimer();
            _Stream stream = null;
            if (_streams.TryGetValue(streamID, out stream))
            {
                stream.AddCapability(capability);
            }
        }

        public void RemoveCapabilityFromStream(string streamID, StreamCapability capability)
        {
            _StopTimer();
            _Stream stream = null;
            if (_streams.TryGetValue(streamID, out stream))
            {
                stream.RemoveCapability(capability);
            }
        }

        /// <summary>
        /// Null or empty IDs are skipped before the lookup, because Dictionary.TryGetValue throws
        /// on a null key.
        /// </summary>
        public void RemoveAllCapabilitiesFromStream(string streamID)
        {
            _StopTimer();
            _Stream stream = null;
            if (!string.IsNullOrEmpty(streamID) && _streams.TryGetValue(streamID, out stream))
            {
                stream.RemoveAllCapabilities();
            }
        }

        /// <summary>
        /// Promotes the given stream and demotes whichever stream was primary. An unknown ID
        /// changes nothing.
        /// </summary>
        public void MarkStreamAsPrimary(string streamID)
        {
            _StopTimer();
            _Stream newPrimaryStream = null;
            if (_streams.TryGetValue(streamID, out newPrimaryStream))
            {
                foreach (var stringStreamPair in _streams)
                {
                    var stream = stringStreamPair.Value;
                    if (stream == newPrimaryStream)
                    {
                        newPrimaryStream.StreamType = StageState.kStreamTypePrimary;
                    }
                    else if (stream.StreamType == StageState.kStreamTypePrimary)
                    {
                        stream.StreamType = StageState.kStreamTypeSecondary;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other mutators this leaves the timer running, so the new ID goes out on the
        /// next scheduled send.
        /// </summary>
        public void SetShepardStreamId(string streamID, string shepardID)
        {
            _Stream stream = null;
            if (_streams.TryGetValue(streamID, out stream))
            {
                stream.ShepardID = shepardID;
            }
        }

        /// <summary>
        /// One send, run through OperationWithRetry with 3. The lambda rebuilds the filtered stream
        /// list and serializes the v2 payload, then sends it with POST the first time or PUT once a
        /// session exists. A success stores the returned session ID. An error reply with terminate
        /// set raises StreamTakeOverEvent and reports true, while other errors and exceptions
        /// report false.
        /// </summary>
        private async void _SendStateAsJson(object sender, EventArgs args)
        {
            await HttpUtilities.OperationWithRetry(async () =>
            {
                using (HttpClient client = HttpUtilities.GetAuthorizedHttpClient())
                {
                    _hostConnectionQuality = BroadcastManager.Broadcast.NetworkGood ? kConnectionQualityGood : kConnectionQualityPoor;
                    var streams = new List<_Stream>();
                    foreach (KeyValuePair<string, _Stream> kv in _streams)
                    {
                        var stream = kv.Value;
                        if (stream.HasAnyCapabilities())
                        {
                            streams.Add(stream);
                        }
                    }
                    Streams = streams;
                    string url = string.Format("{0}/v2/stages/{1}/details", Properties.Resources.http_Reaper, CaffeineUser.User.StageID);
                    _V2Payload v2Payload = new _V2Payload(this);
                    var content = HttpUtilities.SerializeObject(v2Payload);
                    // The serialized body is read here only for the debug log before it is sent.
                    string serverContent = await content.ReadAsStringAsync();
                    Log.Debug(string.Format("Reyes payload: {0}", serverContent));
                    try
                    {
                        HttpResponseMessage response;
                        if (SessionID == null)
                        {
                            response = await client.PostAsync(url, content);
                        }
                        else
                        {
                            response = await client.PutAsync(url, content);
                        }
                        if (response != null && !response.IsSuccessStatusCode)
                        {
                            try
                            {
                                // A parse failure here is logged, then falls through to the
                                // generic failure log and a false result.
                                DetailsErrorResponseData responseData = await HttpUtilities.DeserializeResponseContent<DetailsErrorResponseData>(response);
                                if (responseData.Terminate)
                                {
                                    var body = await response.Content.ReadAsStringAsync();
                                    Log.Error(string.Format("Failed to update stage state due to stream take over.  Body [{0}]", body));
                                    StreamTakeOverEvent?.Invoke();
                                    // Reported as true, the same result as a successful send.
                                    return true;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(string.Format("Exception processing error response: {0}", ex.Message));
                            }
                            Log.Error(string.Format("Failed to update stage state to [{0}]. Status Code [{1}]. Reason [{2}]", url, response.StatusCode, response.ReasonPhrase));
                            return false;
                        }
                        else if (response != null)
                        {
                            // A successful PUT also overwrites SessionID, so a reply without
                            // session_id sets it back to null and the next send uses POST.
                            DetailsResponseData responseData = await HttpUtilities.DeserializeResponseContent<DetailsResponseData>(response);
                            SessionID = responseData.SessionID;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(string.Format("{0}", ex.Message));
                        return false;
                    }
                    return true;
                }
            }, 3, "_SendStateAsJson");
        }
    }
}
