/*
 * Tweens a GameObject's position and rotation over a duration when the node runs. Main resolves
 * the duration, then the worker refreshes the target, position and rotation from any connected
 * ports, falling back to the values set on the node, and starts two DOTween tweens of that length.
 */
using Caffeine.Flow;
using DG.Tweening;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
	[Node.CreateNodeMenu("Flow/Actions/GameObject Lerp")]
	public class TelraFen_LerpGameObjectPosNode : TelraFen_UpdatableNode
	{
		[Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public float lerpTime;
		[Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public GameObject gameObject;
		[Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public Vector3 inputPosition;
		[Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public Quaternion inputRotation = Quaternion.identity;
		public override void Main()
		{
			// A connected port wins over the inline lerpTime field; otherwise the serialized value
			// is used, e.g. an unconnected node with lerpTime 2 tweens for 2 seconds.
			float time = GetInputPort("lerpTime").IsConnected ? GetInputValue("lerpTime", 0.0f) : lerpTime;

			LerpGameObjectForDurationToPositionWithRotation(time);
		}

		public void LerpGameObjectForDurationToPositionWithRotation(float time)
		{
			// Each input is overwritten from its port only when a connection exists, so
			// unconnected inputs keep their inspector values, and a connected value is stored back
			// into the field.
			if (GetInputPort("gameObject").Connection != null)
			{
				gameObject = GetInputValue<GameObject>("gameObject", null);
			}

			if (GetInputPort("inputPosition").Connection != null)
			{
				inputPosition = GetInputValue<Vector3>("inputPosition", new Vector3());
			}
			if (GetInputPort("inputRotation").Connection != null)
			{
				inputRotation = GetInputValue<Quaternion>("inputRotation", new Quaternion());
			}
			// Killing the transform's existing tweens first makes a second run replace an
			// unfinished move instead of running alongside it; DOMove targets a world position.
			gameObject.transform.DOKill();
			gameObject.transform.DORotateLocalSpace(inputRotation, time);
			gameObject.transform.DOMove(inputPosition, time);
		}
	}
}
