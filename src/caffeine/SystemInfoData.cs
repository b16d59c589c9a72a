/*
 * Holds a snapshot of system details as a data contract, so every marked property is serialized by
 * name, including the string dictionaries and the lists of string dictionaries.
 */
using System.Collections.Generic;
using System.Management;
using System.Runtime.Serialization;

namespace caffeine {

  [DataContract]
  class SystemInfoData {
    [DataMember]
    public string Date { get; set; }
    [DataMember]
    public string CAID { get; set; }
    [DataMember]
    public Dictionary<string, string> CPU { get; set; }
    [DataMember]
    public Dictionary<string, string> OS { get; set; }
    [DataMember]
    public List<Dictionary<string, string>> Memory { get; set; }
    [DataMember]
    public List<Dictionary<string, string>> GPU { get; set; }
    [DataMember]
    public List<Dictionary<string, string>> Displays { get; set; }
  }
}
