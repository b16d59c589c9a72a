/*
 * A flow node whose output is the current local time as 12-hour text with AM or PM, with seconds
 * optional. GetDelegate creates the getter once and returns it for any field name.
 */
using System;
using System.Globalization;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Time
{
    [CreateNodeMenu("Flow/System/Time/Simple Current Time")]
    public class TelraFen_CurrentTimeSimpleNode : TelraFen_Node
    {
        public bool IncludeSeconds;
        [Output]
        public string time;

        private Func<string> output;

        public override Delegate GetDelegate(string fieldName) {
            if (output == null) {
                output = Output;
            }
            return output;
        }

        public string Output() {
            if (IncludeSeconds) {
                // The % lets a lone h act as a custom specifier, giving the hour with no leading
                // zero. With seconds this gives 9:05:07 PM; without, 9:05 PM. Invariant culture
                // keeps the suffix as AM or PM.
                return DateTime.Now.ToString("%h") + ":" + DateTime.Now.ToString("mm") + ":" + DateTime.Now.ToString("ss") + " " + DateTime.Now.ToString("tt", CultureInfo.InvariantCulture);
            }
            return DateTime.Now.ToString("%h") + ":" + DateTime.Now.ToString("mm") + " " + DateTime.Now.ToString("tt", CultureInfo.InvariantCulture);
        }
    }
}
