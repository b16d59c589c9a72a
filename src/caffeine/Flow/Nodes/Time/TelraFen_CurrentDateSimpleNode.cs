/*
 * A flow node whose output is the current local date as text: the full month name, a two-digit day
 * and a four-digit year. Its getter stays null until Init runs.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Time {
    [CreateNodeMenu("Flow/System/Time/Simple Current Date")]
    public class TelraFen_CurrentDateSimpleNode : TelraFen_Node
    {
        [Output] public string date;
        private Func<string> getDate;
            
        protected override void Init()
        {
            getDate = () => DateTime.Now.ToString("MMMM dd, yyyy");
        }

        /// <summary>
        /// Every field name gets the same getter.
        /// </summary>
        public override Delegate GetDelegate(string fieldName) => getDate;
    }
}
