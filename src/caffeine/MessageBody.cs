/*
 * Data contract for a chat message body that carries text and a digital item.
 */
using System.Runtime.Serialization;

namespace caffeine {
  [DataContract]
  public class MessageBody {
    [DataMember(Name = "text")]
    public string Text { get; set; }
    
    [DataMember(Name = "digital_item")]
    public DigitalItem DigitalItem { get; set; }
  }
}
