/*
 * Outputs a lower-case copy of an input string, taken from the wired port or else the stored
 * field, whenever a downstream node reads it.
 */
using System;
using XNode;
using Newtonsoft.Json.Linq;
using XNodeEditor;
using Debug = UnityEngine.Debug;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/String ToLower")]
    public class TelraFen_StringToLowerNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public string inputString;
        [Output] public string lowerString;
        
        public Func<string> StringValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (StringValue == null) StringValue = StringToLower;
            return StringValue;
        }

        public string StringToLower()
        {
            if (GetInputPort("inputString").Connection != null)
            {
                // The wired value is kept in the field, so it stays after disconnection.
                inputString = GetInputValue<string>("inputString");
            }

            // The parameterless ToLower uses the current culture, so some letters convert
            // differently depending on the machine's language settings.
            return inputString.ToLower();
        }
    }
}
