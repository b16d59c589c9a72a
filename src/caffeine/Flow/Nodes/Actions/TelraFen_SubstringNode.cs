/*
 * Cuts a piece of a string by start and length and outputs it when read. The start wraps around
 * the string, so -1 on a five-letter string begins at its last letter. A piece that runs past the
 * end is clipped rather than wrapped.
 */
using System;
using XNode;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Substring")]
    public class TelraFen_SubstringNode : TelraFen_Node
    {
        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public string input;
        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int startIndex;
        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public int length;
        [Output] public string output;

        private Func<string> _output;
        protected override void Init()
        {
            // The delegate is built once in Init, so GetDelegate returns the stored field.
            _output = Output;
        }
        
        public override Delegate GetDelegate(string fieldName) => _output;
        private string Output()
        {
            length = GetInputPort("length").IsConnected ? GetInputValue<int>("length") : length;
            // Length is checked first, so a zero or negative length gives an empty string even for
            // a null input.
            if (length <= 0) return string.Empty;
            
            input = GetInputPort("input").IsConnected ? GetInputValue<string>("input") : input;
            startIndex = GetInputPort("startIndex").IsConnected ? GetInputValue<int>("startIndex") : startIndex;
            // Null or empty input is returned as is, which also keeps the modulo below from
            // dividing by zero.
            if (string.IsNullOrEmpty(input)) return input;

            // Example: for "hello" (length 5), startIndex -2 gives (5 - 2) % 5 = 3, and startIndex
            // 7 gives 12 % 5 = 2.
            int lengthStart = (input.Length + startIndex) % input.Length;
            int lengthStop = length + lengthStart;
            try
            {
                // For "hello" with start 3 and length 4, the stop is 7 > 5, so the piece is
                // clipped to Substring(3, 2), "lo".
                string result = lengthStop <= input.Length ? input.Substring(lengthStart, length) : input.Substring(lengthStart, input.Length-lengthStart);
                return result;
            }
            catch
            {
                // Any exception from Substring, such as start -7 on "hello" giving -2, returns the
                // whole input.
                return input;
            }
        }
    }
}
