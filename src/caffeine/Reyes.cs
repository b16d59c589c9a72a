using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace caffeine {
    [DataContract]
    public class ReyesErrorResponse {
        private const string OUT_OF_CAPACITY = "OutOfCapacity";

        [DataMember(Name = "uuid")]
        internal string UUID { get; set; }
        [DataMember(Name = "type")]
        internal string Type { get; set; }
        [DataMember(Name = "reason")]
        internal string Reason { get; set; }

        /// <summary>
        /// Only a "type" of exactly "OutOfCapacity" counts. The comparison is case-sensitive and a
        /// null Type returns false.
        /// </summary>
        public bool IsOutOfCapacity() {
            return OUT_OF_CAPACITY.Equals(Type);
        }
    }

    [DataContract]
    public class Client {
        [DataMember(Name = "headless")]
        internal bool Headless { get; set; }
        [DataMember(Name = "constrained_baseline")]
        internal bool ConstrainedBaseline { get; set; }
        [DataMember(Name = "id")]
        internal string ID { get; set; } = CursedStageState.GenerateUUID();
        [DataMember(Name = "type")]
        internal string Type { get; set; } = "OBREREX";
    }

    [DataContract]
    public class Payload {

        [DataMember(Name = "id", EmitDefaultValue = false)]
        internal string ID { get; set; }
        [DataMember(Name = "username", EmitDefaultValue = false)]
        internal string Username { get; set; }
        [DataMember(Name = "title", EmitDefaultValue = false)]
        internal string Tile {
            get { return Broadcast.Name; }
            // The title always comes from Broadcast.Name. Values written during deserialization
            // are dropped.
            set { } // Empty setter so DataContract serializer can see the property
        }
        [DataMember(Name = "live")]
        internal bool IsLive { get; set; }
        [DataMember(Name = "broadcast_id", EmitDefaultValue = false)]
        internal string BroadcastID { get; set; }
        [DataMember(Name = "upsert_broadcast", EmitDefaultValue = false)]
        internal bool UpsertBroadcast { get; set; } = false;
        [DataMember(Name = "feeds", EmitDefaultValue = false)]
        internal Dictionary<string, Feed> Feeds = new Dictionary<string, Feed>();

        internal string AddFeed(Client client, bool isPrimary) {
            if (isPrimary) {
                // Adding a primary feed demotes any existing primary, so at most one feed has the
                // "primary" role.
                foreach (var (key, feed) in Feeds) {
                    if ("primary".Equals(feed.Role)) {
                        feed.Role = "secondary";
                    }
                }
            }
            Feed aFeed = new Feed(client, isPrimary);
            // Feeds are keyed by their generated id, and the caller gets that id back to look the
            // feed up later.
            Feeds[aFeed.ID] = aFeed;
            return aFeed.ID;
        }
    }

    [DataContract]
    internal class Feed {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        internal string ID { get; set; } = CursedStageState.GenerateUUID();
        [DataMember(Name = "description", EmitDefaultValue = false)]
        internal string Description { get; set; } = "";
        [DataMember(Name = "volume", EmitDefaultValue = false)]
        internal float Volume { get; set; } = 1.0f;
        [DataMember(Name = "is_hostable", EmitDefaultValue = false)]
        internal string IsHostable { get; set; } = "false";
        [DataMember(Name = "capabilities", EmitDefaultValue = false)]
        internal Dictionary<string, bool> Capabilities = new Dictionary<string, bool> { { "audio", false }, { "video", false } };

        [DataMember(Name = "stream", EmitDefaultValue = false)]
        internal FeedStream Stream { get; set; } = new FeedStream();

        public Feed(Client client, bool isPrimary) {
            ClientId = client.ID;
            ClientType = client.Type;
            Role = isPrimary ? "primary" : "secondary";
        }

        [DataMember(Name = "client_id", EmitDefaultValue = false)]
        internal string ClientId { get; set; }
        [DataMember(Name = "client_type", EmitDefaultValue = false)]
        internal string ClientType { get; set; }
        [DataMember(Name = "role", EmitDefaultValue = false)]
        internal string Role { get; set; }
        [DataMember(Name = "content", EmitDefaultValue = false)]
        internal FeedContent Content { get; set; }
    }

    [DataContract]
    public class FeedStream {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        internal string ID { get; set; }
        [DataMember(Name = "source_id", EmitDefaultValue = false)]
        internal string SourceID { get; set; }
        [DataMember(Name = "sdp_offer", EmitDefaultValue = false)]
        internal string SDPOffer { get; set; }
        [DataMember(Name = "sdp_answer", EmitDefaultValue = false)]
        internal string SDPAnswer { get; set; }
        [DataMember(Name = "url", EmitDefaultValue = false)]
        internal string Url { get; set; }
    }

    [DataContract]
    public class FeedContent {
        private const string GAME_TYPE = "game";
        [DataMember(Name = "type", EmitDefaultValue = false)]
        internal string Type { get; set; } = GAME_TYPE;
        internal FeedContent(string gameID) { ID = gameID; }
        [DataMember(Name = "id", EmitDefaultValue = false)]
        internal string ID { get; set; }
    }
}
