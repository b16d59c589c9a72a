/*
 * Offers per-frame mouse movement as a Vector2 output, reading the Mouse X and Mouse Y axes of
 * Unity's legacy Input class each time the delegate runs.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Input {
  [Node.CreateNodeMenu ("Flow/Input/Mouse Delta")]
  public class TelraFen_MouseDeltaNode : TelraFen_Node {

    [SerializeField, Output (ShowBackingValue.Never, ConnectionType.Multiple, TypeConstraint.Strict)] private Vector2 _delta;

    public override Delegate GetDelegate (string fieldName) {
      return _getMouseDelta;
    }
    private Func<Vector2> _getMouseDelta = () => new Vector2 (UnityEngine.Input.GetAxis ("Mouse X"), UnityEngine.Input.GetAxis ("Mouse Y"));
  }
}
