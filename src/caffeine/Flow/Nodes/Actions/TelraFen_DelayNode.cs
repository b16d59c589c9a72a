/*
 * Waits a set number of seconds when triggered, then passes control on to the next node. Main does
 * nothing, and all the work happens in Event.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using System.Threading.Tasks;
    using Flow;
    using UnityEngine;
    using XNode;
    
    [Node.CreateNodeMenu("Flow/Actions/Delay")] 
    public class TelraFen_DelayNode : TelraFen_UpdatableNode
    {
        public float delay = 0f;

        public override void Main()
        {
        }

        public override async void Event()
        {
            // Sets up the connected nodes before the wait, so that Next has targets to call.
            if (!initialized)
            {
                InitializeConnectedNodes();
            }
            
            // Seconds become whole milliseconds, and any fraction is dropped. For example, 0.0015
            // s becomes 1 ms.
            await Task.Delay((int)(delay * 1000f));
            Next();
        }
    }
}
