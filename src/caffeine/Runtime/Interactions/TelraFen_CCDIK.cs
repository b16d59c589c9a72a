/*
 * Bends a chain of ancestor transforms so that this object, the end of the chain, reaches toward
 * Target. Init collects ChainLength transforms upward from this one and registers any MovableJoint
 * found on them. In LateUpdate, Solve runs only after the target has moved. Solve repeatedly calls
 * RotateBone, which turns one bone at a time toward the target and then applies the joint's axis
 * and limits.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Caffeine.Runtime.Interactions
{
    public class TelraFen_CCDIK : MonoBehaviour
    {
        public Transform Target;

        public int ChainLength = 2;

        [HeaderAttribute("Solver Parameters")]
        public int Iterations = 10;
        public float Delta = 0.001f;

        /// <summary>
        /// At weight 1 the solver aims at the target itself; lower values aim at a point partway
        /// between the effector and the target.
        /// </summary>
        [Range(0, 1)]
        public float weight = 1f;

        protected Transform[] Bones;
        protected Transform Root;

        /// <summary>
        /// Maps a bone index in Bones to the joint on that bone; bones without a MovableJoint have
        /// no entry.
        /// </summary>
        Dictionary<int, MovableJoint> constraints;

        void Awake()
        {
            Init();
        }

        /// <summary>
        /// Since this starts at the origin, a target that begins within Delta of the world origin
        /// is not solved until it moves.
        /// </summary>
        Vector3 lastTargetPosition = Vector3.zero;
        /// <summary>
        /// Solving only when the target has moved more than Delta keeps a still target from
        /// re-running the solver every frame.
        /// </summary>
        void LateUpdate()
        {
            // we only solve IK of we're outside of the margin of error
            if ((Target.position - lastTargetPosition).sqrMagnitude > Delta * Delta)
            {
                Solve();
                lastTargetPosition = Target.position;
            }
        }

        /// <summary>
        /// Must run before the first LateUpdate. Awake calls it once, so changing ChainLength
        /// afterwards has no effect.
        /// </summary>
        void Init()
        {
            Bones = new Transform[ChainLength];
            constraints = new Dictionary<int, MovableJoint>();

            // find root
            Root = transform;
            // This climbs ChainLength+1 parents and throws only if it runs out of parents before
            // the last step. For example, ChainLength 2 on a transform with two ancestors does not
            // throw.
            for (var i = 0; i <= ChainLength; i++)
            {
                if (Root == null)
                    throw new UnityException("The chain value is longer than the ancestor chain!");
                Root = Root.parent;
            }

            // init data
            var current = transform;
            for (var i = 0; i < ChainLength; i++)
            {
                Bones[i] = current;

                // Bones[0] is this transform and Bones[i] is its i-th ancestor, so a joint's key
                // equals its distance up the chain.
                MovableJoint joint = current.GetComponent<MovableJoint>();
                if (joint != null)
                {
                    constraints.Add(i, joint);
                    joint.initialRotation = joint.transform.localRotation;
                    joint.RestartLimits();
                    // Each joint's rest local rotation is stored before solving; RotateBone later
                    // uses it to restore the joint's axis.
                    joint.enabled = false;
                }
                current = current.parent;
            }
        }

        /// <summary>
        /// One solve is a number of outer passes, each of which sweeps bones outward from the one
        /// next to the effector. It returns as soon as the effector is within Delta of the real
        /// target.
        /// </summary>
        private void Solve()
        {
            Vector3 targetPosition = Target.position;
            Vector3 effectorPosition = Bones[0].position;
            // For example, with the effector at (0,0,0), the target at (2,0,0) and weight 0.5, the
            // bones aim at (1,0,0). The stop test still measures to the unweighted target.
            Vector3 weightedTargetPosition = Vector3.Lerp(effectorPosition, targetPosition, weight);

            var iterationCount = 0;
            float sqrDistance;
            do
            {
                // With one bone nothing rotates. Pass i turns bones 1 to i+2; with 4
                // bones, pass 0 turns bones 1 and 2, and pass 1 turns bones 1, 2 and 3.
                for (var i = 0; i < Mathf.Max(1, Bones.Length - 2); i++)
                {
                    for (int childBone = 1; childBone < i + 3 && childBone < Bones.Length; childBone++)
                    {
                        RotateBone(Bones[0], Bones[childBone], weightedTargetPosition);
                        sqrDistance = (Bones[0].position - targetPosition).sqrMagnitude;
                        if (sqrDistance <= Delta * Delta)
                            return;
                    }
                }
                // The loop condition allows Iterations+1 outer passes; with Iterations 10, up to
                // 11 sweeps run.
                sqrDistance = (Bones[0].position - targetPosition).sqrMagnitude;
                iterationCount++;
            } while (sqrDistance > Delta * Delta && iterationCount <= Iterations);
        }
        /// <summary>
        /// Turns the bone about its own pivot so that the bone-to-effector direction points at the
        /// bone-to-target direction. Moving the bone carries the effector and every bone below it
        /// along.
        /// </summary>
        public void RotateBone(Transform effector, Transform bone, Vector3 targetPosition)
        {
            Vector3 a = effector.position;
            Vector3 b = bone.position;
            Vector3 a2 = a - b;
            Vector3 b2 = targetPosition - b;
            // A bone not in Bones gives -1, which is never a key in constraints, so such a bone is
            // turned without any constraint.
            int boneCounter = System.Array.IndexOf(Bones, bone);

            Quaternion fromToRotation = Quaternion.FromToRotation(a2, b2);
            bone.rotation = fromToRotation * bone.rotation;

            if (constraints.ContainsKey(boneCounter))
            {
                Vector3 axis = constraints[boneCounter].axisofRotation;

                // This second turn swings the bone's current hinge axis back onto where that axis
                // lies at rest relative to the parent. Any tilt off the hinge is removed, and only
                // rotation about the axis remains.
                var rotation = Quaternion.FromToRotation(
                   bone.rotation * axis,
                   bone.parent.rotation * constraints[boneCounter].initialRotation * axis
                );

                bone.rotation = rotation * bone.rotation;

                constraints[boneCounter].RotationConstraint();
            }
        }
    }
}
