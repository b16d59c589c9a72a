// Stand-in for the Unity player loop as the editor runs it in play mode: entering play mode sends Awake and OnEnable to
// the open scene's objects; each frame sends Start (once), FixedUpdate, Update, coroutine steps, the await continuations
// posted to the main thread (UnitySynchronizationContext) and LateUpdate, then advances Time; leaving play mode sends
// OnDisable and OnDestroy.
using System.Linq;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        static Behaviour[] Live() => GameObject.all.ToArray().Where(g => !g.destroyed && g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Behaviour>()).Where(b => !b.destroyed && b.enabled).ToArray();

        internal static bool RunsInEditMode(System.Type type)
            => type.IsDefined(typeof(ExecuteAlways), true) || type.IsDefined(typeof(ExecuteInEditMode), true);

        // The editor's loop for [ExecuteAlways]/[ExecuteInEditMode] behaviours outside play mode: Awake and OnEnable
        // once, Start once, then Update on every tick.
        internal static void EditModeTick()
        {
            if (Application.isPlaying) return;
            foreach (var b in Live().Where(b => RunsInEditMode(b.GetType())))
            {
                if (!b.awoken) { b.awoken = true; Messages.Send(b, "Awake"); Messages.Send(b, "OnEnable"); }
                if (!b.started) { b.started = true; Messages.Send(b, "Start"); }
                Messages.Send(b, "Update");
            }
        }

        // Entering play mode reloads the scene in Unity, so every behaviour gets Awake and Start again.
        internal static void Enter()
        {
            foreach (var b in GameObject.all.SelectMany(g => g.components.OfType<Behaviour>())) b.awoken = b.started = false;
            Application.isPlaying = true;
            Time.time = Time.unscaledTime = Time.fixedTime = 0;
            Time.frameCount = 0;
            foreach (var root in GameObject.all.Where(g => g.transform.parent == null).ToArray())
                if (!root.destroyed) root.AwakeIfActive();
        }

        internal static void Frame()
        {
            float dt = Time.deltaTime;
            foreach (var b in Live().Where(b => !b.started))
            {
                b.started = true;
                Messages.Send(b, "Start");
            }
            Time.fixedTime += Time.fixedDeltaTime;
            foreach (var b in Live()) Messages.Send(b, "FixedUpdate");
            foreach (var b in Live()) Messages.Send(b, "Update");
            foreach (var mb in Live().OfType<MonoBehaviour>())
                foreach (var co in mb.coroutines.ToArray()) co.Step();
            // The await continuations posted to the main thread's context run here, after the coroutines, as in Unity.
            (System.Threading.SynchronizationContext.Current as UnitySynchronizationContext)?.ExecuteTasks();
            foreach (var b in Live()) Messages.Send(b, "LateUpdate");
            Time.time += dt * Time.timeScale;
            Time.unscaledTime += dt;
            Time.frameCount++;
        }

        internal static void Exit()
        {
            foreach (var root in GameObject.all.Where(g => g.transform.parent == null).ToArray())
                if (!root.destroyed) Object.DestroyImmediate(root);
            Application.isPlaying = false;
        }
    }
}

