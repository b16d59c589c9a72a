/*
 * Checks an input string against each entry of CasesList and outputs whether any entry is
 * contained in it, along with the first entry that is. Its outputs are served by delegates that
 * rerun Main on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
  [Node.CreateNodeMenu("Flow/Actions/String Contains")]
  public class TelraFen_StringContainsNode : TelraFen_UpdatableNode
  {
    [Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public string inputString;

    [Output] public string matchedString;
    [Output] public bool contains;

    public override void Main()
    {
      NodePort valueInput = GetInputPort("inputString");
      if (valueInput.Connection != null)
      {
        inputString = GetInputValue("inputString", inputString);
      }

      // The query is lazy and the loop stops at the first match in list order, so entries "ab"
      // then "b" with input "abc" give "ab".
      IEnumerable<string> caseStringsThatMatch = from caseString in CasesList where inputString.Contains(caseString) select caseString;

      // matchedString is not cleared, so when nothing matches it keeps the last matched entry.
      contains = false;
      foreach (string caseString in caseStringsThatMatch)
      {
        contains = true;
        matchedString = caseString;
        break;
      }
    }

    public override Delegate GetDelegate(string fieldName)
    {
      if (fieldName == "contains")
      {
        // Each delegate is created once and cached in its public field.
        return ContainsValue ?? (ContainsValue = Contains);
      }
      
      if (fieldName == "matchedString")
      {
        return MatchedStringValue ?? (MatchedStringValue = MatchedString);
      }

      // Any other field name gets a delegate that returns null.
      return new Func<object>(()=>   null);
    }
    
    public List<string> CasesList = new List<string>();

    public Func<string> MatchedStringValue;
    public Func<bool> ContainsValue;
    
    public bool Contains()
    {
      Main();
      return contains;
    }
    
    public string MatchedString()
    {
      Main();
      return matchedString;
    }
  }
}
