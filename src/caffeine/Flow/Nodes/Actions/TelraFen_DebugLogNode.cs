/*
 * Logs a message with an optional context object when the node runs. A connected port takes
 * precedence over the value stored on the node, for both the message and the context. The message
 * may be any value, and it is turned into text with ToString.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEngine;
    using XNode;

    [Node.CreateNodeMenu("Flow/Actions/Debug.Log")]
    public class TelraFen_DebugLogNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint = TypeConstraint.None, backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)]
        public object message;

        [Input(typeConstraint = TypeConstraint.Inherited, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public UnityEngine.Object context = null;

        [TextArea(1, 5)]
        public string messageStr;

        public override void Main()
        {
            // When the port is unconnected, the text from the inspector text area is used instead.
            var msg = GetInputPort("message").IsConnected
                      ? GetInputValue("message", default(object))
                      : messageStr;
            var ctx = GetInputPort("context").IsConnected
                      ? GetInputValue("context", default(UnityEngine.Object))
                      : context;

            // A null message is logged as the word "null" rather than an empty string, and every
            // line gets the fixed "FL01 " prefix.
            var message = "FL01 " + (msg != null ? msg.ToString() : "null");
            Debug.Log(message, ctx);
        }
    }
    
}
