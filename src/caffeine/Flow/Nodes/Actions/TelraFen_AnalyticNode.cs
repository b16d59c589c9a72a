/*
 * Flow-graph action node that reads the value matching the selected analytic's type each time Main
 * runs and raises a shared AnalyticDatumEvent with it. The event carries that value, the
 * analytic's ID and the capture time. Init builds getter closures over the analytic field and
 * loads the event asset from Resources. GetDelegate hands those getters to the name and
 * description output ports.
 */
using System;
using Caffeine.Runtime.Analytics;
using Caffeine.Viewer.Events.New;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Analytics/Analytic")]
    public class TelraFen_AnalyticNode : TelraFen_UpdatableNode
    {
        public Topic topic;

        public Analytic analytic;
        
        [Input(ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public int intValue;
        
        [Input(ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public float floatValue;
        
        [Input(ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public bool boolValue;
        
        [Input(ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public string stringValue;

        /// <summary>
        /// Static, so all instances share one asset that each Init reloads; if the load returns
        /// null, Main sends nothing.
        /// </summary>
        public static AnalyticDatumEvent AnalyticEvent;

        [Output] public string analyticName;
        [Output] public string analyticDescription;

        private System.Func<string> _getName;
        private System.Func<string> _getDescription;
        
        protected override void Init()
        {
            _getName = () => analytic?.Name;
            _getDescription = () => analytic?.Description;

            AnalyticEvent = Resources.Load<AnalyticDatumEvent>("EditorAssets/Events/AnalyticDatumEvent");   
        }
        
        public override System.Delegate GetDelegate(string fieldName)
        {
            // Any field name other than analyticName, unknown names included, receives the
            // description getter.
            return fieldName == "analyticName" ? _getName : _getDescription;
        }

        /// <summary>
        /// AnalyticTypeId 1 to 4 selects the int, float, bool or string input, taking a connected
        /// port over the serialized field; any other id sends a null Value, stamped with local
        /// time.
        /// </summary>
        public override void Main()
        {
            // Determine value based on analytic's type
            object val = analytic.AnalyticTypeId switch
            {
                1 => GetInputPort("intValue").Connection != null ? GetInputValue<int>("intValue") : intValue,
                2 => GetInputPort("floatValue").Connection != null ? GetInputValue<float>("floatValue") : floatValue,
                3 => GetInputPort("boolValue").Connection != null ? GetInputValue<bool>("boolValue") : boolValue,
                4 => GetInputPort("stringValue").Connection != null ? GetInputValue<string>("stringValue") : stringValue,
                _ => null
            };

            if (AnalyticEvent != null)
            {
                AnalyticEvent.Event?.Invoke(new Datum()
                {
                    AnalyticID = analytic.ID,
                    Value = val,
                    CapturedAt = DateTime.Now
                });
            }
        }
    }
}
