// Stand-in for UnityEngine's Animator, Camera, Rigidbody, ParticleSystem, AudioSource, Light and VideoPlayer: each keeps
// what is set and reads it back (parameters, weights, forces, play state); nothing is animated, simulated, drawn or played.
// Camera projections are computed for real from the camera's transform, field of view and screen size.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        readonly Dictionary<AvatarIKGoal, (Vector3 pos, Quaternion rot, float posW, float rotW)> ik = new Dictionary<AvatarIKGoal, (Vector3, Quaternion, float, float)>();
        readonly Dictionary<AvatarIKHint, (Vector3 pos, float w)> hints = new Dictionary<AvatarIKHint, (Vector3, float)>();
        readonly Dictionary<HumanBodyBones, Quaternion> boneRotations = new Dictionary<HumanBodyBones, Quaternion>();
        public string currentState { get; private set; }
        public float speed { get; set; } = 1;
        public bool isPlayingBack { get; private set; }
        public bool isRecording { get; private set; }
        public Vector3 lookAtPosition { get; private set; }
        public float lookAtWeight { get; private set; }
        public Avatar avatar { get; set; }
        public bool isHuman => avatar != null;
        public static int StringToHash(string name) { unchecked { int h = 0; foreach (var c in name) h = h * 31 + c; return h; } }

        T Get<T>(string name) => parameters.TryGetValue(name, out var v) && v is T t ? t : default;
        /// <summary>
        /// Ids are stored under their own key, so a parameter set by name and then read by the
        /// StringToHash of that name (or the reverse) gives the default here. In Unity both refer
        /// to the same parameter.
        /// </summary>
        static string Key(int id) => "#" + id;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetFloat(int id, float value) => parameters[Key(id)] = value;
        /// <summary>
        /// The damp and delta times are ignored and the value is set at once; Unity moves it toward
        /// the target over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => parameters[name] = value;
        public void SetFloat(int id, float value, float dampTime, float deltaTime) => parameters[Key(id)] = value;
        public float GetFloat(string name) => Get<float>(name);
        public float GetFloat(int id) => Get<float>(Key(id));
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetInteger(int id, int value) => parameters[Key(id)] = value;
        public int GetInteger(string name) => Get<int>(name);
        public int GetInteger(int id) => Get<int>(Key(id));
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetBool(int id, bool value) => parameters[Key(id)] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public bool GetBool(int id) => Get<bool>(Key(id));
        /// <summary>
        /// A trigger stays true until ResetTrigger is called, whereas in Unity a transition that
        /// uses it also resets it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetTrigger(int id) => parameters[Key(id)] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void ResetTrigger(int id) => parameters[Key(id)] = false;
        public bool IsParameterControlledByCurve(string name) => false;
        public bool IsParameterControlledByCurve(int id) => false;

        /// <summary>
        /// Layer and start time are ignored, and all layers share the one currentState.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => currentState = stateName;
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => currentState = Key(stateNameHash);
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) => currentState = stateName;
        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity) => currentState = Key(stateNameHash);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0) => currentState = stateName;
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0, float normalizedTransitionTime = 0) => currentState = Key(stateHashName);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0, float normalizedTransitionTime = 0) => currentState = stateName;
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0, float normalizedTransitionTime = 0) => currentState = Key(stateHashName);
        /// <summary>
        /// True only for the state last played by that hash; Unity asks whether the controller has
        /// such a state, whatever is playing.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) => currentState == Key(stateID);
        public bool IsInTransition(int layerIndex) => false;
        public int GetCurrentAnimatorClipInfoCount(int layerIndex) => currentState == null ? 0 : 1;
        public int GetNextAnimatorClipInfoCount(int layerIndex) => 0;

        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => layerWeights.TryGetValue(layerIndex, out var w) ? w : layerIndex == 0 ? 1 : 0;
        public string GetLayerName(int layerIndex) => layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex;
        public int GetLayerIndex(string layerName) => layerName == "Base Layer" ? 0 : layerName.StartsWith("Layer ") && int.TryParse(layerName.Substring(6), out var i) ? i : -1;

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ik.TryGetValue(goal, out var v); v.pos = goalPosition; ik[goal] = v; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) => ik.TryGetValue(goal, out var v) ? v.pos : Vector3.zero;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { ik.TryGetValue(goal, out var v); v.rot = goalRotation; ik[goal] = v; }
        public Quaternion GetIKRotation(AvatarIKGoal goal) => ik.TryGetValue(goal, out var v) ? v.rot : Quaternion.identity;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ik.TryGetValue(goal, out var v); v.posW = value; ik[goal] = v; }
        public float GetIKPositionWeight(AvatarIKGoal goal) => ik.TryGetValue(goal, out var v) ? v.posW : 0;
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { ik.TryGetValue(goal, out var v); v.rotW = value; ik[goal] = v; }
        public float GetIKRotationWeight(AvatarIKGoal goal) => ik.TryGetValue(goal, out var v) ? v.rotW : 0;
        public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition) { hints.TryGetValue(hint, out var v); v.pos = hintPosition; hints[hint] = v; }
        public Vector3 GetIKHintPosition(AvatarIKHint hint) => hints.TryGetValue(hint, out var v) ? v.pos : Vector3.zero;
        public void SetIKHintPositionWeight(AvatarIKHint hint, float value) { hints.TryGetValue(hint, out var v); v.w = value; hints[hint] = v; }
        public float GetIKHintPositionWeight(AvatarIKHint hint) => hints.TryGetValue(hint, out var v) ? v.w : 0;
        public void SetLookAtPosition(Vector3 lookAtPosition) => this.lookAtPosition = lookAtPosition;
        public void SetLookAtWeight(float weight) => lookAtWeight = weight;
        public void SetLookAtWeight(float weight, float bodyWeight) => lookAtWeight = weight;
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight) => lookAtWeight = weight;
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight) => lookAtWeight = weight;
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) => lookAtWeight = weight;
        public void SetBoneLocalRotation(HumanBodyBones humanBoneId, Quaternion rotation) => boneRotations[humanBoneId] = rotation;
        public void SetTarget(AvatarTarget targetIndex, float targetNormalizedTime) { }
        public void InterruptMatchTarget() { }
        public void InterruptMatchTarget(bool completeMatch) { }
        public void ApplyBuiltinRootMotion() { }
        public void Rebind() { parameters.Clear(); currentState = null; }
        public void WriteDefaultValues() { }
        public void Update(float deltaTime) { }
        public void StartPlayback() => isPlayingBack = true;
        public void StopPlayback() => isPlayingBack = false;
        public void StartRecording(int frameCount) => isRecording = true;
        public void StopRecording() => isRecording = false;
    }
    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
    public class Avatar : Object { public bool isHuman { get; set; } = true; public bool isValid => true; }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public partial class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye { Left, Right, Mono }
        public enum StereoscopicEye { Left, Right }
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.all)
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
        public static Camera current => main;
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float depth { get; set; }
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public int scaledPixelHeight => pixelHeight;
        /// <summary>
        /// The camera rect is ignored: this is the whole screen or target width, while Unity's
        /// pixelWidth is scaled by rect.
        /// </summary>
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        float? aspectValue;
        public float aspect { get => aspectValue ?? (float)pixelWidth / pixelHeight; set => aspectValue = value; }
        public void ResetAspect() => aspectValue = null;
        public Matrix4x4 projectionMatrix
        {
            get
            {
                float n = nearClipPlane, f = farClipPlane;
                var m = new Matrix4x4();
                if (orthographic)
                {
                    m.m00 = 1 / (orthographicSize * aspect); m.m11 = 1 / orthographicSize; m.m22 = -2 / (f - n); m.m23 = -(f + n) / (f - n); m.m33 = 1;
                }
                else
                {
                    float t = 1 / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
                    m.m00 = t / aspect; m.m11 = t; m.m22 = -(f + n) / (f - n); m.m23 = -2 * f * n / (f - n); m.m32 = -1;
                }
                return m;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position) => WorldToViewportPoint(position, MonoOrStereoscopicEye.Mono);
        public Vector3 WorldToViewportPoint(Vector3 position, MonoOrStereoscopicEye eye)
        {
            var local = transform.InverseTransformPoint(position);
            var clip = projectionMatrix * new Matrix4x4 { m00 = 1, m11 = 1, m22 = -1, m33 = 1 };
            var v = new Vector4(local.x, local.y, local.z, 1);
            float x = Vector4.Dot(clip.GetRow(0), v), y = Vector4.Dot(clip.GetRow(1), v), w = Vector4.Dot(clip.GetRow(3), v);
            if (w == 0) w = 1;
            return new Vector3((x / w + 1) / 2, (y / w + 1) / 2, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position) => ViewportToWorldPoint(position, MonoOrStereoscopicEye.Mono);
        public Vector3 ViewportToWorldPoint(Vector3 position, MonoOrStereoscopicEye eye)
        {
            float x = position.x * 2 - 1, y = position.y * 2 - 1, z = position.z;
            Vector3 local = orthographic
                ? new Vector3(x * orthographicSize * aspect, y * orthographicSize, z)
                : new Vector3(x * z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * aspect, y * z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2), z);
            return transform.TransformPoint(local);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 WorldToScreenPoint(Vector3 position, MonoOrStereoscopicEye eye) => ViewportToScreenPoint(WorldToViewportPoint(position, eye));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position, MonoOrStereoscopicEye eye) => ViewportToWorldPoint(ScreenToViewportPoint(position), eye);
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        public static float VerticalToHorizontalFieldOfView(float verticalFieldOfView, float aspectRatio)
            => 2 * Mathf.Atan(Mathf.Tan(verticalFieldOfView * Mathf.Deg2Rad / 2) * aspectRatio) * Mathf.Rad2Deg;
        public static float HorizontalToVerticalFieldOfView(float horizontalFieldOfView, float aspectRatio)
            => 2 * Mathf.Atan(Mathf.Tan(horizontalFieldOfView * Mathf.Deg2Rad / 2) / aspectRatio) * Mathf.Rad2Deg;
        public float GetGateFittedFieldOfView() => fieldOfView;
        public Vector2 GetGateFittedLensShift() => Vector2.zero;
        public void CopyStereoDeviceProjectionMatrixToNonJittered(StereoscopicEye eye) { }
        readonly List<(CameraEvent evt, CommandBuffer buffer)> commandBuffers = new List<(CameraEvent, CommandBuffer)>();
        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) => commandBuffers.Add((evt, buffer));
        public void RemoveCommandBuffers(CameraEvent evt) => commandBuffers.RemoveAll(c => c.evt == evt);
        public void RemoveAllCommandBuffers() => commandBuffers.Clear();
        public int commandBufferCount => commandBuffers.Count;
        public void Render() { }
        public void RenderDontRestore() { }
        public void Reset() { fieldOfView = 60; nearClipPlane = 0.3f; farClipPlane = 1000; orthographic = false; orthographicSize = 5; aspectValue = null; }
        public void ResetCullingMatrix() { }
        public void ResetProjectionMatrix() { }
        public void ResetReplacementShader() { }
        public void ResetStereoProjectionMatrices() { }
        public void ResetStereoViewMatrices() { }
        public void ResetTransparencySortSettings() { }
        public void ResetWorldToCameraMatrix() { }
    }

    public struct Ray
    {
        Vector3 dir;
        public Vector3 origin { get; set; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
    }

    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    // Forces change the velocities as one physics step of Time.fixedDeltaTime would; nothing integrates them over time.
    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
        public Vector3 inertiaTensor { get; set; } = Vector3.one;
        public RigidbodyInterpolation interpolation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        bool sleeping;

        Vector3 Delta(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * Time.fixedDeltaTime / mass;
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) { velocity += Delta(force, mode); sleeping = false; } }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddRelativeForce(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) { angularVelocity += Delta(torque, mode); sleeping = false; } }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddRelativeTorque(new Vector3(x, y, z), mode);
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }
        /// <summary>
        /// upwardsModifier is ignored here; Unity uses it to lift the direction of the push.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            var d = worldCenterOfMass - explosionPosition;
            if (explosionRadius > 0 && d.magnitude > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1 - d.magnitude / explosionRadius : 1;
            AddForce(d.normalized * explosionForce * falloff, mode);
        }
        public Vector3 GetPointVelocity(Vector3 worldPoint) => velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
        public Vector3 GetRelativePointVelocity(Vector3 relativePoint) => GetPointVelocity(transform.TransformPoint(relativePoint));
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            var c = GetComponent<Collider>();
            return c != null ? c.ClosestPointOnBounds(position) : transform.position;
        }
        /// <summary>
        /// Moves at once; Unity's MovePosition takes effect at the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
        public void ResetCenterOfMass() => centerOfMass = Vector3.zero;
        public void ResetInertiaTensor() => inertiaTensor = Vector3.one;
        public void SetDensity(float density)
        {
            var s = transform.lossyScale;
            // Mass comes from the unit volume scaled by the transform; Unity computes it from the
            // attached colliders' volumes.
            mass = density * Mathf.Abs(s.x * s.y * s.z);
        }
        public bool IsSleeping() => sleeping;
        public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() => sleeping = false;
    }

    public partial class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public int particleCount { get; private set; }
        public float time { get; set; }
        public void Play() => Play(true);
        public void Play(bool withChildren) { isPlaying = true; isPaused = false; }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            isPlaying = false; isPaused = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) particleCount = 0;
        }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) => particleCount = 0;
        /// <summary>
        /// Particles never expire here, so the count drops only through Clear or a stop with
        /// StopEmittingAndClear.
        /// </summary>
        public void Emit(int count) => particleCount += Math.Max(0, count);
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => isPlaying || particleCount > 0;
        public void Simulate(float t) => Simulate(t, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true);
        public void Simulate(float t, bool withChildren, bool restart) => Simulate(t, withChildren, restart, true);
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep) { time = restart ? t : time + t; isPlaying = false; isPaused = true; }
        public void TriggerSubEmitter(int subEmitterIndex) { }
        public void AllocateAxisOfRotationAttribute() { }
        public void AllocateMeshIndexAttribute() { }
        public void AllocateCustomDataAttribute(ParticleSystemCustomData stream) { }
    }

    public class AudioSource : Behaviour
    {
        readonly Dictionary<int, float> spatializer = new Dictionary<int, float>(), ambisonic = new Dictionary<int, float>();
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        bool paused;
        public void Play() { isPlaying = true; paused = false; time = 0; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
        public void Stop() { isPlaying = false; paused = false; time = 0; }
        public bool SetSpatializerFloat(int index, float value) { spatializer[index] = value; return true; }
        public bool SetAmbisonicDecoderFloat(int index, float value) { ambisonic[index] = value; return true; }
    }

    public enum LightType { Spot, Directional, Point, Area, Rectangle = 3, Disc }
    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour
    {
        readonly List<(LightEvent evt, CommandBuffer buffer)> commandBuffers = new List<(LightEvent, CommandBuffer)>();
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1;
        public float range { get; set; } = 10;
        public float spotAngle { get; set; } = 30;
        public LightShadows shadows { get; set; }
        public void AddCommandBuffer(LightEvent evt, CommandBuffer buffer) => commandBuffers.Add((evt, buffer));
        public void RemoveCommandBuffers(LightEvent evt) => commandBuffers.RemoveAll(c => c.evt == evt);
        public void RemoveAllCommandBuffers() => commandBuffers.Clear();
        public int commandBufferCount => commandBuffers.Count;
        public void Reset() { type = LightType.Point; color = Color.white; intensity = 1; range = 10; spotAngle = 30; shadows = LightShadows.None; }
    }

    public class Canvas : Behaviour
    {
    }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
}

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public class VideoClip : Object
    {
        public double length { get; set; }
    }
    public class VideoPlayer : Behaviour
    {
        public VideoSource source { get; set; }
        public VideoClip clip { get; set; }
        public string url { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public double time { get; set; }
        public long frame { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Preparation finishes at once; in Unity it runs asynchronously and isPrepared turns true
        /// later.
        /// </summary>
        public void Prepare() { isPrepared = true; }
        public void Play() { if (!isPrepared) Prepare(); isPlaying = true; isPaused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void Stop() { isPlaying = false; isPaused = false; isPrepared = false; time = 0; frame = -1; }
        public void StepForward() { frame++; isPaused = true; isPlaying = false; }
    }
}
