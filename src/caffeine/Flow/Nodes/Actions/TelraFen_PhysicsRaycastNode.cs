/*
 * Casts a physics ray from origin along direction up to maxDistance, with the chosen trigger
 * handling, and stores the result in ten output fields. Each input falls back to its serialized
 * value when its port is unconnected, and a connected value is written back into that field.
 * GetDelegate hands out one cached Func per output name, and each Func reads its field, so
 * connected nodes see whatever the latest Main call stored. On a miss every output is reset to
 * false, null or zero. The editor class lists all inputs and outputs below the base body.
 */
using System;
using Caffeine.Flow.Nodes;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Physics/Physics Raycast")]
    public class TelraFen_PhysicsRaycastNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Decides whether trigger colliders can be hit; UseGlobal defers to the project-wide
        /// physics query setting.
        /// </summary>
        [NodeEnum]
        public QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected,
            connectionType = ConnectionType.Override)]
        public Vector3 origin;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected,
            connectionType = ConnectionType.Override)]
        public Vector3 direction;

        /// <summary>
        /// Defaults to 0, so an unconnected node with no value entered casts a ray of zero length.
        /// </summary>
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected,
            connectionType = ConnectionType.Override)]
        public float maxDistance;

        [Output] public bool hit;
        [Output] public Collider collider;
        [Output] public float distance;
        [Output] public Vector3 normal;
        [Output] public Vector3 point;
        [Output] public Rigidbody rigidBody;
        [Output] public Transform hitTransform;
        [Output] public Vector2 textureCoord;
        [Output] public Vector2 textureCoord2;
        [Output] public GameObject hitGameObject;

        /// <summary>
        /// Each Func is created on first request and reused, so repeated GetDelegate calls for the
        /// same port return the same instance.
        /// </summary>
        private Func<bool> hitOutput;
        private Func<Collider> colliderOutput;
        private Func<float> distanceOutput;
        private Func<Vector3> normalOutput;
        private Func<Vector3> pointOutput;
        private Func<Rigidbody> rigidBodyOutput;
        private Func<Transform> hitTransformOutput;
        private Func<Vector2> textureCoordOutput;
        private Func<Vector2> textureCoord2Output;
        private Func<GameObject> hitGameObjectOutput;

        /// <summary>
        /// Matches fieldName exactly against the output field names; any other spelling or casing
        /// falls through to the fallback at the end.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            if (fieldName == "hit")
            {
                hitOutput ??= Hit;
                return hitOutput;
            }
            else if (fieldName == "collider")
            {
                colliderOutput ??= Collider;
                return colliderOutput;
            }
            else if (fieldName == "distance")
            {
                distanceOutput ??= Distance;
                return distanceOutput;
            }
            else if (fieldName == "normal")
            {
                normalOutput ??= Normal;
                return normalOutput;
            }
            else if (fieldName == "point")
            {
                pointOutput ??= Point;
                return pointOutput;
            }
            else if (fieldName == "rigidBody")
            {
                rigidBodyOutput ??= Rigidbody;
                return rigidBodyOutput;
            }
            else if (fieldName == "hitTransform")
            {
                hitTransformOutput ??= HitTransform;
                return hitTransformOutput;
            }
            else if (fieldName == "textureCoord")
            {
                textureCoordOutput ??= TextureCoord;
                return textureCoordOutput;
            }
            else if (fieldName == "textureCoord2")
            {
                textureCoord2Output ??= TextureCoord2;
                return textureCoord2Output;
            }
            else if (fieldName == "hitGameObject")
            {
                hitGameObjectOutput ??= HitGameObject;
                return hitGameObjectOutput;
            }

            // An unknown name gets a fresh, uncached Func that returns null on every call.
            return new Func<object>(() => null);
        }

        /// <summary>
        /// These accessors only return fields, so they give the values from the most recent Main
        /// call, or the serialized values before the first one.
        /// </summary>
        public bool Hit()
        {
            return hit;
        }

        public Collider Collider()
        {
            return collider;
        }

        public float Distance()
        {
            return distance;
        }

        public Vector3 Normal()
        {
            return normal;
        }

        public Vector3 Point()
        {
            return point;
        }

        public Rigidbody Rigidbody()
        {
            return rigidBody;
        }

        public Transform HitTransform()
        {
            return hitTransform;
        }

        public Vector2 TextureCoord()
        {
            return textureCoord;
        }

        public Vector2 TextureCoord2()
        {
            return textureCoord2;
        }

        public GameObject HitGameObject()
        {
            return hitGameObject;
        }

        public override void Main()
        {
            // Writing the fetched value back into the field keeps it shown in the body and reused
            // if the port is later disconnected.
            origin = GetInputPort("origin").IsConnected ? GetInputValue<Vector3>("origin") : origin;
            direction = GetInputPort("direction").IsConnected ? GetInputValue<Vector3>("direction") : direction;
            maxDistance = GetInputPort("maxDistance").IsConnected ? GetInputValue<float>("maxDistance") : maxDistance;

            // DefaultRaycastLayers covers every layer except Ignore Raycast, and only the closest
            // hit is reported.
            if (Physics.Raycast(origin, direction, out RaycastHit raycastHit, maxDistance, Physics.DefaultRaycastLayers,
                    queryTriggerInteraction))
            {
                hit = true;
                collider = raycastHit.collider;
                // Null when the hit collider has no attached Rigidbody.
                rigidBody = raycastHit.rigidbody;
                normal = raycastHit.normal;
                distance = raycastHit.distance;
                point = raycastHit.point;
                // RaycastHit.transform is the attached Rigidbody's Transform when there is one,
                // otherwise the collider's. For that reason hitTransform and hitGameObject can
                // name a parent of collider.gameObject.
                hitTransform = raycastHit.transform;
                // Texture coordinates are meaningful only for mesh colliders; other colliders give
                // Vector2.zero.
                textureCoord = raycastHit.textureCoord;
                textureCoord2 = raycastHit.textureCoord2;
                hitGameObject = hitTransform.gameObject;
            }
            else
            {
                // Outputs are read straight from these fields, so resetting all of them keeps data
                // from an earlier hit from showing after a miss.
                hit = false;
                collider = null;
                rigidBody = null;
                normal = Vector3.zero;
                distance = 0;
                point = Vector3.zero;
                hitTransform = null;
                textureCoord = Vector2.zero;
                // hitGameObject is cleared here as well, so after a miss it holds null.
                hitGameObject = null;
                textureCoord2 = Vector2.zero;
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_PhysicsRaycastNode))]
    public class TelraFen_PhysicsRaycastNodeEditor : TelraFen_UpdatableNodeEditor
    {
        /// <summary>
        /// Update pulls the node's current values before drawing, and ApplyModifiedProperties
        /// writes edits back afterwards. Fields set by Main show their values from the last run.
        /// </summary>
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("origin"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("direction"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("maxDistance"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("queryTriggerInteraction"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("hit"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("hitGameObject"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("collider"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("distance"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normal"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("point"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidBody"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("hitTransform"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("textureCoord"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("textureCoord2"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
