/*
 * Data contract that maps a publisher's caid, badge, username, verified flag and caster flag from
 * JSON to properties.
 */
using System.Runtime.Serialization;

namespace caffeine {
  [DataContract]
  public class Publisher {
    [DataMember(Name = "caid")]
    public string CAID { get; set; }

    [DataMember(Name = "badge")]
    public string Badge { get; set; }

    [DataMember(Name = "username")]
    public string Username { get; set; }

    [DataMember(Name = "is_verified")]
    public bool IsVerified { get; set; }

    [DataMember(Name = "is_caster")]
    public bool IsCaster { get; set; }
  }
}
