using System.Runtime.Serialization;

namespace caffeine
{
    /// <summary>
    /// The realtime service's reply to the authorization frame; 200 means authorized.
    /// </summary>
    [DataContract]
    public class RealtimeAuthResponse
    {
        [DataMember(Name = "Status")]
        public int Status { get; set; }
    }
}
