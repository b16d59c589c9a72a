/*
 * Produces a formatted string from a format template and a numbered list of object inputs. The
 * template comes from the connected format port, or else from the stored text. The output function
 * is made once in Init and handed out by GetDelegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Format String")]
    public class TelraFen_FormatStringNode : TelraFen_Node
    {
        [FormerlySerializedAs("stringInput")] [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict), TextArea(1, 10)]
        public string format;
        
        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override, dynamicPortList = true)]
        public object[] objects;

        [Output] public string stringOutputValue;
        
        private Func<string> _output;

        protected override void Init()
        {
            _output = Output;
        }

        public override Delegate GetDelegate(string fieldName) =>  _output;
        
        private string Output()
        {
            var format = GetInputPort("format").IsConnected
                         ? GetInputValue("format", default(string))
                         : this.format;

            // Ports are named "objects 0", "objects 1" and so on. The loop stops at the first
            // missing index, so a gap cuts off every later port.
            var i = 0;
            var objects = new List<object>();

            while (true)
            {
                var port = GetInputPort($"{nameof(objects)} {i}");
                if (port == null) break;
                objects.Add(port.GetInputValue());
                i++;
            }
            
            try
            {
                // For example, the format "{0} of {1}" with inputs 3 and 5 gives "3 of 5".
                return string.Format(format, objects.ToArray());
            }
            catch
            {
                // A null format or a bad placeholder, such as {2} with only two inputs, throws. In
                // that case the raw format is returned as it is.
                return format;
            }
        }
    }
}
