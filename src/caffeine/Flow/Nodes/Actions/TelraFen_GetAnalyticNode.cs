/*
 * Flow-graph node that exposes the selected analytic's name and description as output ports
 * without sending anything. Init builds getter closures, and GetDelegate returns the name getter
 * for analyticName and the description getter for any other field name.
 */
using System;
using Caffeine.Runtime.Analytics;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Analytics/Get Analytic")]
    public class TelraFen_GetAnalyticNode : TelraFen_Node
    {
        public Topic topic;

        public Analytic analytic;
        
        [Output] public string analyticName;
        [Output] public string analyticDescription;

        private Func<string> _getName;
        private Func<string> _getDescription;
        
        protected override void Init()
        {
            _getName = () => analytic?.Name;
            _getDescription = () => analytic?.Description;
        }
        
        public override System.Delegate GetDelegate(string fieldName)
        {
            return fieldName == "analyticName" ? _getName : _getDescription;
        }
    }
}
