/*
 * Maps a digital item's count, per-item credit price and image path from JSON. TotalCredits is
 * computed from these values and is not a data member.
 */
using System.Runtime.Serialization;

namespace caffeine {
  [DataContract]
  public class DigitalItem {
    [DataMember(Name = "count")]
    public int Count { get; set; }

    [DataMember(Name = "credits_per_item")]
    public int CreditsPerItem { get; set; }

    public int TotalCredits {
      get { return CreditsPerItem * Count; }
    }

    [DataMember(Name = "static_image_path")]
    public string ImagePath { get; set; }
  }
}
