/*
 * Spawns a prefab at a position and rotation when the flow runs, and exposes the spawned instance
 * on an output port. Inputs come from connected ports or the node's own fields. The networked
 * manager is tried first, then the local one, and each receives the transform, interactable
 * settings, sync flag and idString. With neither manager set, Unity's Instantiate makes the copy,
 * and every TelraFen_SceneGraph inside it gets its own graph copy before being initialized.
 */
using System;
using UnityEngine;
using XNode;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Graphs.SceneGraphs;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Runtime.Interactions;

namespace Caffeine.Flow.Nodes.Networking
{
    [Node.CreateNodeMenu("Flow/Networking/Net Instantiate")]
    public class TelraFen_NetInstantiateNode : TelraFen_NetActionNode
    {
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, dynamicPortList = false, connectionType = Node.ConnectionType.Override)]
        public GameObject prefab;
        [Node.Input(backingValue = Node.ShowBackingValue.Never, typeConstraint = Node.TypeConstraint.Strict, dynamicPortList = false, connectionType = Node.ConnectionType.Override)]
        public Vector3 worldPosition;
        [Node.Input(backingValue = Node.ShowBackingValue.Never, typeConstraint = Node.TypeConstraint.Strict, dynamicPortList = false, connectionType = Node.ConnectionType.Override)]
        public Vector3 eulerAngles;

        [Node.Output(backingValue = Node.ShowBackingValue.Never, typeConstraint = Node.TypeConstraint.None, dynamicPortList = false, connectionType = Node.ConnectionType.Multiple)]
        public GameObject gameObject;

        /// <summary>
        /// Only the managers receive this flag; the plain local Instantiate path ignores it, along
        /// with interactable and interactableData.
        /// </summary>
        public bool syncTransform = true;

        public bool interactable = false;
        public InteractableInstantiateData interactableData;

        private Func<GameObject> output;
        /// <summary>
        /// The same delegate is returned for any field name, since gameObject is the node's single
        /// output.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            if (output == null)
            {
                output = Output;
            }
            return output;
        }

        /// <summary>
        /// Returns the instance stored by the last Main run. Before any run, this is the field's
        /// serialized value.
        /// </summary>
        public GameObject Output()
        {
            return gameObject;
        }

        public override void Main()
        {
            prefab = GetInputPort("prefab").IsConnected ? GetInputValue("prefab", (GameObject)null) : prefab;
            worldPosition = GetInputPort("worldPosition").IsConnected ? GetInputValue("worldPosition", new Vector3()) : worldPosition;
            // Euler angles are in degrees, so (0, 90, 0) becomes a 90 degree turn about the Y axis
            // when passed to Quaternion.Euler below.
            eulerAngles = GetInputPort("eulerAngles").IsConnected ? GetInputValue("eulerAngles", new Vector3()) : eulerAngles;

            if (prefab == null) return;

            if (netNodeActionManager != null)
            {
                gameObject = netNodeActionManager.NetInstantiate(prefab, worldPosition, Quaternion.Euler(eulerAngles), interactable, syncTransform, interactableData, idString);
            }
            else if (localNodeActionManager != null)
            {
                gameObject = localNodeActionManager.NetInstantiate(prefab, worldPosition, Quaternion.Euler(eulerAngles), interactable, syncTransform, interactableData, idString);
            }
            else
            {
                //Not connected to a server so just instantiate locally
                gameObject = GameObject.Instantiate(prefab, worldPosition, Quaternion.Euler(eulerAngles));
				// Passing true includes inactive children, so graphs on disabled parts of the
				// prefab are also given their own copy.
				Transform[] transforms = gameObject.GetComponentsInChildren<Transform>(true);
				foreach (Transform t in transforms)
				{
					TelraFen_SceneGraph graph = t.GetComponent<TelraFen_SceneGraph>();
					if (graph != null)
					{
						var parentGraph = graph.graph;
						// Instantiate keeps references to assets such as the graph, so without
						// this copy the clone would run on the same graph object as the prefab.
						graph.graph = graph.graph.Copy() as TelraFen_Graph;
						graph.graph.FixReferences(prefab, gameObject);
						// The old nodes lose their graph link so they no longer point at the graph
						// this instance now uses, unless the old graph is still the prefab's.
						if (!Array.Exists(prefab.GetComponentsInChildren<TelraFen_SceneGraph>(true), prefabGraph => prefabGraph.graph == parentGraph))
							foreach (var node in parentGraph.nodes)
							{
								if (node) node.graph = null;
							}
						// Initialization runs on the copy, after its references have been fixed.
						graph.InitializeGraph();
					}
				}
            }
        }
    }

	/// <summary>
	/// Serializable settings that the node passes to the managers' NetInstantiate alongside the
	/// interactable flag. The editor shows them only while interactable is set.
	/// </summary>
	[Serializable]
	public class InteractableInstantiateData
	{
		[NodeEnum]
		public InteractableType type;
		public float range;
		public bool returnToOrigin;
		public bool doubleHanded;
		public bool allowScaling;
		public bool requireTwoHands = false;
	}
}
