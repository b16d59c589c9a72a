/*
 * Base for course-bound event nodes. Subclasses must supply ValidateCourseNode, and firing is
 * skipped while the node has no graph.
 */
using Caffeine.ScriptableObjects;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Events
{
    public abstract class TelraFen_CourseEvent : TelraFen_EventNode
    {
        public abstract void ValidateCourseNode();

        public override void InitEvent()
        {
            if (graph == null) return;
            base.InitEvent();
        }
    }
}
