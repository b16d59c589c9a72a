/*
 * Moves a transform like a physics-free configurable joint: each linear axis is free, locked or
 * limited, and rotation is allowed only about one axis within an angle range. RestartLimits,
 * called from Start, records the starting pose and turns the inspector limits into parent-space
 * bounds and minimum and maximum local rotations. Translate pre-filters moves and Rotate turns
 * about the axis. LateUpdate then reverts any axis or rotation that broke a limit to the last pose
 * that passed. OnValidate keeps the angular limits consistent while editing, and the gizmo methods
 * draw the linear limits of a selected object.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Caffeine.Runtime.Interactions
{
    [DisallowMultipleComponent]
	public class MovableJoint : MonoBehaviour
	{
        public int netId = -1;

        /// <summary>
        /// Each component weights the object's own right, up and forward vectors to build the
        /// rotation axis, so (0,1,0) means the object's local up; a zero vector makes
        /// RotationConstraint do nothing.
        /// </summary>
        public Vector3 axisofRotation;
        [Range(0, 360)] public float origin;

        void Start ()
		{
            RestartLimits();
		}


        /// <summary>
        /// The widening is added to the serialized limit fields themselves, so every call to
        /// RestartLimits widens them by another 0.001.
        /// </summary>
        float delta = 0.001f;//allow a little more movement so not to cap completely the movement
        /// <summary>
        /// Fills every runtime bound and reference rotation from the current pose, so call it again
        /// after moving, re-parenting or re-limiting the object; until it runs, the bounds are all
        /// zero.
        /// </summary>
        public void RestartLimits()
        {

            lowerXLinearLimit -= delta;
            lowerYLinearLimit -= delta;
            lowerZLinearLimit -= delta;
            higherXLinearLimit += delta;
            higherYLinearLimit += delta;
            higherZLinearLimit += delta;

            // Limits are offsets from the current position, divided by the parent's scale
            // (localScale / lossyScale); e.g. limit 1 with lossyScale 2 and localScale 1 gives a
            // bound 0.5 parent units from the position.
            runtimeLowerLinearX = transform.localPosition.x + lowerXLinearLimit * transform.localScale.x / transform.lossyScale.x;
            runtimeLowerLinearY = transform.localPosition.y + lowerYLinearLimit * transform.localScale.y / transform.lossyScale.y;
            runtimeLowerLinearZ = transform.localPosition.z + lowerZLinearLimit * transform.localScale.z / transform.lossyScale.z;
            runtimeHigherLinearX = transform.localPosition.x + higherXLinearLimit * transform.localScale.x / transform.lossyScale.x;
            runtimeHigherLinearY = transform.localPosition.y + higherYLinearLimit * transform.localScale.y / transform.lossyScale.y;
            runtimeHigherLinearZ = transform.localPosition.z + higherZLinearLimit * transform.localScale.z / transform.lossyScale.z;

            // Starting from the current pose means the first LateUpdate reverts to this pose, not
            // to some earlier one.
            initialPosition = transform.localPosition;
            lastValidPosition = initialPosition;
            initialRotation = transform.localRotation;
            lastValidRotation = initialRotation;

            // Ranges strictly between 178 and 182 are narrowed by 2 (e.g. -90..90 becomes
            // -89..89), putting them below 180 so RotationConstraint uses its first branch; at
            // exactly 180 neither branch there would apply.
            if (Mathf.Abs(axisHigherAngularLimit - axisLowerAngularLimit - 180) < 2) {
                axisHigherAngularLimit--;
                axisLowerAngularLimit++;
            }

            // Multiplying by the inverse parent rotation turns the world-space result into a local
            // rotation comparable with transform.localRotation; without a parent, world and local
            // coincide.
            Quaternion inv = Quaternion.identity;
            if (transform.parent != null) {
                inv = Quaternion.Inverse(transform.parent.rotation);
            }

            // Each limit rotation is the starting pose turned by the limit angle about the axis,
            // e.g. lower -45 gives the start pose turned 45° the negative way.
            this.minQuaternion = inv * Quaternion.AngleAxis(axisLowerAngularLimit, axisofRotation.x * transform.right + axisofRotation.y * transform.up + axisofRotation.z * transform.forward) * transform.rotation;
            this.maxQuaternion = inv * Quaternion.AngleAxis(axisHigherAngularLimit, axisofRotation.x * transform.right + axisofRotation.y * transform.up + axisofRotation.z * transform.forward) * transform.rotation;

            this.localAxisofRotation = axisofRotation.x * transform.right + axisofRotation.y * transform.up + axisofRotation.z * transform.forward;
            // A turn purely about the axis keeps this angle to the parent's up (or world up)
            // unchanged, which RotationConstraint uses to detect off-axis rotation.
            this.deviationFromAxis = Vector3.Angle(transform.parent != null ? transform.parent.up : Vector3.up, this.localAxisofRotation);

        }

        /// <summary>
        /// Turns the object by angle degrees about its own axis with no limit check; a result past
        /// the limits is reverted by RotationConstraint in the next LateUpdate.
        /// </summary>
        public void Rotate(float angle)
        {
            Vector3 worldAxis = axisofRotation.x * transform.right + axisofRotation.y * transform.up + axisofRotation.z * transform.forward;
            Quaternion temp = Quaternion.AngleAxis(angle, worldAxis);
            transform.rotation = temp * transform.rotation;
        }

        /// <summary>
        /// Moves the object by delta in its own local axes (Transform.Translate defaults to
        /// Space.Self), first dropping any component the linear settings forbid.
        /// </summary>
        public void Translate(Vector3 delta)
        {

            // A component is zeroed when the axis is locked, or when it is limited and the
            // predicted coordinate (delta divided by lossyScale) leaves the runtime bounds; free
            // axes always keep their component. A move that would cross a limit is dropped whole,
            // not clipped to the limit.
            if (((linearXMotion == ConfigurableJointMotion.Locked) || (transform.localPosition.x + delta.x / transform.lossyScale.x > runtimeHigherLinearX) || (transform.localPosition.x + delta.x / transform.lossyScale.x < runtimeLowerLinearX)) && linearXMotion != ConfigurableJointMotion.Free)
                delta.x = 0;

            if (((linearYMotion == ConfigurableJointMotion.Locked) || (transform.localPosition.y + delta.y / transform.lossyScale.y > runtimeHigherLinearY) || (transform.localPosition.y + delta.y / transform.lossyScale.y < runtimeLowerLinearY)) && linearYMotion != ConfigurableJointMotion.Free)
                delta.y = 0;

            if (((linearZMotion == ConfigurableJointMotion.Locked) || (transform.localPosition.z + delta.z / transform.lossyScale.z > runtimeHigherLinearZ) || (transform.localPosition.z + delta.z / transform.lossyScale.z < runtimeLowerLinearZ)) && linearZMotion != ConfigurableJointMotion.Free)
                delta.z = 0;

            transform.Translate(delta);
        }

        /// <summary>
        /// Maps an angle into the 0..360 range: -30 gives 330 and 370 gives 10, but -360 gives 360.
        /// </summary>
        private float ClampTo360(float value)
        {
            if (value < 0)
                return 360 + value % 360;
            return value % 360;
        }

        /// <summary>
        /// With lower below higher the test is strict, so 40 is inside 30..60 but 30 is not;
        /// otherwise the range wraps through 0, so with lower 300 and higher 60 both 350 and 10 are
        /// inside, endpoints included.
        /// </summary>
        private bool AngleInRange(float value, float lower, float higher)
        {
            value = ClampTo360(value);
            if (lower < higher)
                return value > lower && value < higher;
            return value <= higher || value >= lower;
        }

        /// <summary>
        /// Pose accepted in the last LateUpdate; a rotation or axis that breaks a limit is set back
        /// to it.
        /// </summary>
        [HideInInspector] public Quaternion lastValidRotation;
        [HideInInspector] public Vector3 lastValidPosition;
        public ConfigurableJointMotion linearXMotion;
        public ConfigurableJointMotion linearYMotion;
        public ConfigurableJointMotion linearZMotion;
        [Range(-360F, 360F)] public float axisLowerAngularLimit;
        [Range(-360F, 360F)] public float axisHigherAngularLimit;
        /// <summary>
        /// OnValidate compares the limits against A and B to see which one the inspector changed,
        /// then copies both limits into them.
        /// </summary>
        [SerializeField, HideInInspector] private float A;
        [SerializeField, HideInInspector] private float B;
        /// <summary>
        /// Offsets from the position at RestartLimits; shown only when the axis is Limited, but
        /// TranslationConstraint checks every axis against the bounds built from them.
        /// </summary>
        [ShowIf("linearXMotion", ConfigurableJointMotion.Limited)] public float lowerXLinearLimit;
        [ShowIf("linearXMotion", ConfigurableJointMotion.Limited)] public float higherXLinearLimit;
        [ShowIf("linearYMotion", ConfigurableJointMotion.Limited)] public float lowerYLinearLimit;
        [ShowIf("linearYMotion", ConfigurableJointMotion.Limited)] public float higherYLinearLimit;
        [ShowIf("linearZMotion", ConfigurableJointMotion.Limited)] public float lowerZLinearLimit;
        [ShowIf("linearZMotion", ConfigurableJointMotion.Limited)] public float higherZLinearLimit;
        public Quaternion initialRotation;
        private Vector3 initialPosition;

        Vector3 perpendicularToAxis;

        /// <summary>
        /// Absolute bounds in the parent's local space, built by RestartLimits.
        /// </summary>
        private float runtimeLowerLinearX;
        private float runtimeLowerLinearY;
        private float runtimeLowerLinearZ;
        private float runtimeHigherLinearX;
        private float runtimeHigherLinearY;
        private float runtimeHigherLinearZ;
        /// <summary>
        /// Local rotations at the lower and higher angular limits, built by RestartLimits.
        /// </summary>
        private Quaternion minQuaternion;
        private Quaternion maxQuaternion;
        /// <summary>
        /// Angle between the rotation axis and the parent's up at RestartLimits.
        /// </summary>
        private float deviationFromAxis;
        private Vector3 localAxisofRotation;


        /// <summary>
        /// LateUpdate runs after every Update, so moves made by other scripts this frame are
        /// corrected before rendering.
        /// </summary>
        private void LateUpdate()
        {
            TranslationConstraint();
            RotationConstraint();
        }

        /// <summary>
        /// Enforces the linear settings in a fixed order: free axes first sync their last valid
        /// value, locked axes snap back to the start, then any axis out of bounds takes its last
        /// valid value.
        /// </summary>
        public void TranslationConstraint()
        {
            // The bounds check below covers free axes too; syncing first makes its restore write
            // back the current value, so a free axis is never pulled back.
            if (linearXMotion == ConfigurableJointMotion.Free)
                lastValidPosition = new Vector3(transform.localPosition.x, lastValidPosition.y, lastValidPosition.z); //avoid vibration, if joint is free, it will report wrong valid position.
            if (linearYMotion == ConfigurableJointMotion.Free)
                lastValidPosition = new Vector3(lastValidPosition.x, transform.localPosition.y, lastValidPosition.z);
            if (linearZMotion == ConfigurableJointMotion.Free)
                lastValidPosition = new Vector3(lastValidPosition.x, lastValidPosition.y, transform.localPosition.z);


            // A locked axis returns to its value at RestartLimits, whatever moved it.
            if (linearXMotion == ConfigurableJointMotion.Locked) transform.localPosition = new Vector3(initialPosition.x, transform.localPosition.y, transform.localPosition.z);
            if (linearYMotion == ConfigurableJointMotion.Locked) transform.localPosition = new Vector3(transform.localPosition.x, initialPosition.y, transform.localPosition.z);
            if (linearZMotion == ConfigurableJointMotion.Locked) transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, initialPosition.z);


            // Only the offending axis is restored, so a diagonal move past an X limit still keeps
            // its Y and Z parts.
            if (transform.localPosition.x > runtimeHigherLinearX || transform.localPosition.x < runtimeLowerLinearX) transform.localPosition = new Vector3(lastValidPosition.x, transform.localPosition.y, transform.localPosition.z);
            if (transform.localPosition.y > runtimeHigherLinearY || transform.localPosition.y < runtimeLowerLinearY) transform.localPosition = new Vector3(transform.localPosition.x, lastValidPosition.y, transform.localPosition.z);
            if (transform.localPosition.z > runtimeHigherLinearZ || transform.localPosition.z < runtimeLowerLinearZ) transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, lastValidPosition.z);

            // The corrected pose becomes the reference for the next frame.
            lastValidPosition = transform.localPosition;
        }

        /// <summary>
        /// Accepts the current local rotation only if the axis has not tilted and the rotation lies
        /// on the allowed arc between the limit rotations; otherwise it restores lastValidRotation.
        /// </summary>
        public void RotationConstraint()
        {
            if (axisofRotation == Vector3.zero)
                return;

            float rangeAxis = axisHigherAngularLimit - axisLowerAngularLimit;

            // The axis is rebuilt from the current orientation, so any tilt of the object shows up
            // in the angle test below.
            this.localAxisofRotation = axisofRotation.x * transform.right + axisofRotation.y * transform.up + axisofRotation.z * transform.forward;

            // A change of more than 0.01° in the axis' angle to up means the object turned about
            // some other axis.
            if ((Mathf.Abs(this.deviationFromAxis - Vector3.Angle(transform.parent != null ? transform.parent.up : Vector3.up, this.localAxisofRotation)) > 0.01f)) {
                transform.localRotation = lastValidRotation;
                return;
            }

            // For a rotation on the arc between the limits, the angles to both ends add up to the
            // arc length; off the arc they add up to more.
            float maxDif = Quaternion.Angle(transform.localRotation, this.maxQuaternion);
            float minDif = Quaternion.Angle(transform.localRotation, this.minQuaternion);
            // E.g. limits 0 and 90: at 45 the sum is 45 + 45 = 90 and passes; at 100 it is 10 +
            // 100 = 110 > 90.1 and is reverted.
            if (rangeAxis < 180) {
                if ((maxDif + minDif) > (rangeAxis + 0.1f)) {
                    transform.localRotation = lastValidRotation;
                    return;
                }
            }
            else if (rangeAxis > 180) {
                if ((maxDif + minDif) <= (360 - rangeAxis)) {
                    transform.localRotation = lastValidRotation;
                    return;
                }
            }
            lastValidRotation = transform.localRotation;
        }

        /// <summary>
        /// Clamps only the angular limit the inspector changed, keeping lower within -360..0,
        /// higher within 0..360, lower ≤ higher and the span at most 360.
        /// </summary>
        private void OnValidate()
        {
            // E.g. with higher at 90, entering lower 120 first clamps it to 90 and then to 0;
            // entering -300 clamps it to 90 - 360 = -270.
            if (axisLowerAngularLimit != A)
            {
                if (axisLowerAngularLimit > B)
                    A = axisLowerAngularLimit = B;

                if (axisLowerAngularLimit < B - 360)
                    A = axisLowerAngularLimit = B - 360;

                if (axisLowerAngularLimit > 0)
                    A = axisLowerAngularLimit = 0;
            }

            // E.g. with lower at -30, entering higher 400 clamps it to 360 - 30 = 330.
            if (axisHigherAngularLimit != B)
            {
                if (axisHigherAngularLimit < A)
                    B = axisHigherAngularLimit = A;

                if (axisHigherAngularLimit > 360 + A)
                    B = axisHigherAngularLimit = 360 + A;

                if (axisHigherAngularLimit < 0)
                    B = axisHigherAngularLimit = 0;
            }

            // Syncing both values here means the next change is compared against what the
            // inspector shows now.
            A = axisLowerAngularLimit;
            B = axisHigherAngularLimit;
        }


        /// <summary>
        /// Draws only the axes set to Limited, in translucent orange: a box for three, a rectangle
        /// for two, a segment for one, nothing for none.
        /// </summary>
        private void OnDrawGizmosSelected()
        {

            bool gX = false;
            bool gY = false;
            bool gZ = false;

            if (linearXMotion == ConfigurableJointMotion.Limited)
            {
                gX = true;
            }
            if (linearYMotion == ConfigurableJointMotion.Limited)
            {
                gY = true;
            }
            if (linearZMotion == ConfigurableJointMotion.Limited)
            {
                gZ = true;
            }

            Gizmos.color = new Color(1, 0.64f, 0f, 0.3f);
            DrawLinearLimits(gX, gY, gZ);
        }

        /// <summary>
        /// Builds the eight corners from every lower/higher combination around the current
        /// localPosition, so in play mode the box follows the object rather than the runtime
        /// bounds; TransformPoint then maps them from parent space to the world space Gizmos draws
        /// in.
        /// </summary>
        private void DrawBoxLimits()
        {
            Vector3 A = transform.localPosition + new Vector3(lowerXLinearLimit * transform.localScale.x / transform.lossyScale.x, lowerYLinearLimit * transform.localScale.y / transform.lossyScale.y, lowerZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 B = transform.localPosition + new Vector3(lowerXLinearLimit * transform.localScale.x / transform.lossyScale.x, lowerYLinearLimit * transform.localScale.y / transform.lossyScale.y, higherZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 C = transform.localPosition + new Vector3(higherXLinearLimit * transform.localScale.x / transform.lossyScale.x, lowerYLinearLimit * transform.localScale.y / transform.lossyScale.y, higherZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 D = transform.localPosition + new Vector3(higherXLinearLimit * transform.localScale.x / transform.lossyScale.x, lowerYLinearLimit * transform.localScale.y / transform.lossyScale.y, lowerZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 E = transform.localPosition + new Vector3(lowerXLinearLimit * transform.localScale.x / transform.lossyScale.x, higherYLinearLimit * transform.localScale.y / transform.lossyScale.y, lowerZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 F = transform.localPosition + new Vector3(lowerXLinearLimit * transform.localScale.x / transform.lossyScale.x, higherYLinearLimit * transform.localScale.y / transform.lossyScale.y, higherZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 G = transform.localPosition + new Vector3(higherXLinearLimit * transform.localScale.x / transform.lossyScale.x, higherYLinearLimit * transform.localScale.y / transform.lossyScale.y, higherZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 H = transform.localPosition + new Vector3(higherXLinearLimit * transform.localScale.x / transform.lossyScale.x, higherYLinearLimit * transform.localScale.y / transform.lossyScale.y, lowerZLinearLimit * transform.localScale.z / transform.lossyScale.z);


            if ((bool)transform.parent)
            {
                A = transform.parent.TransformPoint(A);
                B = transform.parent.TransformPoint(B);
                C = transform.parent.TransformPoint(C);
                D = transform.parent.TransformPoint(D);
                E = transform.parent.TransformPoint(E);
                F = transform.parent.TransformPoint(F);
                G = transform.parent.TransformPoint(G);
                H = transform.parent.TransformPoint(H);
            }
            //bottom square ABCD
            Gizmos.DrawLine(A, B);
            Gizmos.DrawLine(B, C);
            Gizmos.DrawLine(C, D);
            Gizmos.DrawLine(D, A);

            //top square EFGH
            Gizmos.DrawLine(E, F);
            Gizmos.DrawLine(F, G);
            Gizmos.DrawLine(G, H);
            Gizmos.DrawLine(H, E);

            //lines connecting squares
            Gizmos.DrawLine(A, E);
            Gizmos.DrawLine(B, F);
            Gizmos.DrawLine(C, G);
            Gizmos.DrawLine(D, H);
        }

        /// <summary>
        /// Computes every rectangle and segment candidate, offsetting the axes that are not limited
        /// by 0 so each shape passes through the current position, then draws only the one matching
        /// the flags.
        /// </summary>
        private void DrawPlaneLimits(bool X, bool Y, bool Z)
        {
            Vector3 A = transform.localPosition + new Vector3(lowerXLinearLimit * transform.localScale.x / transform.lossyScale.x, 0, lowerZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 B = transform.localPosition + new Vector3(lowerXLinearLimit * transform.localScale.x / transform.lossyScale.x, 0, higherZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 C = transform.localPosition + new Vector3(higherXLinearLimit * transform.localScale.x / transform.lossyScale.x, 0, higherZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 D = transform.localPosition + new Vector3(higherXLinearLimit * transform.localScale.x / transform.lossyScale.x, 0, lowerZLinearLimit * transform.localScale.z / transform.lossyScale.z);

            Vector3 E = transform.localPosition + new Vector3(lowerXLinearLimit * transform.localScale.x / transform.lossyScale.x, lowerYLinearLimit * transform.localScale.y / transform.lossyScale.y, 0);
            Vector3 F = transform.localPosition + new Vector3(higherXLinearLimit * transform.localScale.x / transform.lossyScale.x, lowerYLinearLimit * transform.localScale.y / transform.lossyScale.y, 0);
            Vector3 G = transform.localPosition + new Vector3(lowerXLinearLimit * transform.localScale.x / transform.lossyScale.x, higherYLinearLimit * transform.localScale.y / transform.lossyScale.y, 0);
            Vector3 H = transform.localPosition + new Vector3(higherXLinearLimit * transform.localScale.x / transform.lossyScale.x, higherYLinearLimit * transform.localScale.y / transform.lossyScale.y, 0);

            Vector3 I = transform.localPosition + new Vector3(0, lowerYLinearLimit * transform.localScale.y / transform.lossyScale.y, lowerZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 J = transform.localPosition + new Vector3(0, lowerYLinearLimit * transform.localScale.y / transform.lossyScale.y, higherZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 K = transform.localPosition + new Vector3(0, higherYLinearLimit * transform.localScale.y / transform.lossyScale.y, lowerZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 L = transform.localPosition + new Vector3(0, higherYLinearLimit * transform.localScale.y / transform.lossyScale.y, higherZLinearLimit * transform.localScale.z / transform.lossyScale.z);

            Vector3 M = transform.localPosition + new Vector3(lowerXLinearLimit * transform.localScale.x / transform.lossyScale.x, 0, 0);
            Vector3 N = transform.localPosition + new Vector3(higherXLinearLimit * transform.localScale.x / transform.lossyScale.x, 0, 0);
            Vector3 O = transform.localPosition + new Vector3(0, lowerYLinearLimit * transform.localScale.y / transform.lossyScale.y, 0);
            Vector3 P = transform.localPosition + new Vector3(0, higherYLinearLimit * transform.localScale.y / transform.lossyScale.y, 0);
            Vector3 Q = transform.localPosition + new Vector3(0, 0, lowerZLinearLimit * transform.localScale.z / transform.lossyScale.z);
            Vector3 R = transform.localPosition + new Vector3(0, 0, higherZLinearLimit * transform.localScale.z / transform.lossyScale.z);

            if ((bool)transform.parent)
            {
                A = transform.parent.TransformPoint(A);
                B = transform.parent.TransformPoint(B);
                C = transform.parent.TransformPoint(C);
                D = transform.parent.TransformPoint(D);
                E = transform.parent.TransformPoint(E);
                F = transform.parent.TransformPoint(F);
                G = transform.parent.TransformPoint(G);
                H = transform.parent.TransformPoint(H);
                I = transform.parent.TransformPoint(I);
                J = transform.parent.TransformPoint(J);
                K = transform.parent.TransformPoint(K);
                L = transform.parent.TransformPoint(L);
                M = transform.parent.TransformPoint(M);
                N = transform.parent.TransformPoint(N);
                O = transform.parent.TransformPoint(O);
                P = transform.parent.TransformPoint(P);
                Q = transform.parent.TransformPoint(Q);
                R = transform.parent.TransformPoint(R);
            }

            // Two limited axes give a rectangle in their plane; one gives a segment along it.
            if (X == true && Y == false && Z == true)
            {
                Gizmos.DrawLine(A, B);
                Gizmos.DrawLine(B, C);
                Gizmos.DrawLine(C, D);
                Gizmos.DrawLine(D, A);
            }
            else if (X == true && Y == true && Z == false)
            {
                Gizmos.DrawLine(E, G);
                Gizmos.DrawLine(G, H);
                Gizmos.DrawLine(H, F);
                Gizmos.DrawLine(E, F);
            }
            else if (X == false && Y == true && Z == true)
            {
                Gizmos.DrawLine(I, J);
                Gizmos.DrawLine(I, K);
                Gizmos.DrawLine(K, L);
                Gizmos.DrawLine(L, J);
            }
            else if (X == true && Y == false && Z == false) // single axis
            {
                Gizmos.DrawLine(M, N);
            }
            else if (X == false && Y == true && Z == false)
            {
                Gizmos.DrawLine(O, P);
            }
            else if (X == false && Y == false && Z == true)
            {
                Gizmos.DrawLine(Q, R);
            }
        }


        /// <summary>
        /// Three limited axes need the full box; every other mix goes to DrawPlaneLimits.
        /// </summary>
        private void DrawLinearLimits(bool X, bool Y, bool Z)
        {
            if (X == true && Y == true && Z == true)
            {
                DrawBoxLimits();
            }
            else
                DrawPlaneLimits(X, Y, Z);
        }
    }
}
