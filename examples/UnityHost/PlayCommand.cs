// `play`: a cube whose Flow graph rotates it every frame by a vector a math node computes, and logs that vector; at
// start it logs, waits 0.02 s (a Delay node) and logs again.
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Nodes.Events;
using UnityEngine;

namespace UnityHost
{
    public static class PlayCommand
    {
        public static int Run(string[] args)
        {
            int frames = args.Length > 0 && int.TryParse(args[0], out var n) ? n : 3;
            Editor.UseProject();
            // This thread is the main thread: a Delay node's await comes back to it in a later frame.
            UnitySynchronizationContext.InitializeSynchronizationContext();
            Editor.Startup();

            var cube = new GameObject("Cube");
            var graph = FlowScene.NewGraph("Spin");
            var start = FlowScene.Add<TelraFen_StartNode>(graph);
            var hello = FlowScene.Add<TelraFen_DebugLogNode>(graph, n => n.messageStr = "Cube started");
            var delay = FlowScene.Add<TelraFen_DelayNode>(graph, n => n.delay = 0.02f);
            var waited = FlowScene.Add<TelraFen_DebugLogNode>(graph, n => n.messageStr = "Cube waited 0.02 s");
            var update = FlowScene.Add<TelraFen_UpdateNode>(graph);
            var step = FlowScene.Add<TelraFen_Vector3ScaleNode>(graph, n => { n.a = new Vector3(0, 10, 0); n.b = new Vector3(1, 3, 1); });
            var rotate = FlowScene.Add<TelraFen_TransformRotateNode>(graph, n => n.transform = cube.transform);
            var log = FlowScene.Add<TelraFen_DebugLogNode>(graph);
            FlowScene.Then(start, hello);
            FlowScene.Then(hello, delay);
            FlowScene.Then(delay, waited);
            FlowScene.Then(update, rotate);
            FlowScene.Then(rotate, log);
            FlowScene.Connect(step, "Value", rotate, "eulers");
            FlowScene.Connect(step, "Value", log, "message");
            FlowScene.Attach(cube, graph);

            Console.WriteLine($"play: {cube.name} with a graph of {graph.nodes.Count} nodes; Start logs, waits 0.02 s and logs, Update rotates by Vector3Scale(a, b) and logs it");
            UnityEditor.EditorApplication.EnterPlaymode();
            for (int i = 1; i <= frames; i++)
            {
                // The frames are Time.deltaTime apart in real time, as in play mode.
                if (i > 1) Thread.Sleep(TimeSpan.FromSeconds(Time.deltaTime));
                UnityEditor.EditorApplication.Step();
                Console.WriteLine($"frame {i}: {cube.name} rotation {cube.transform.eulerAngles}");
            }
            FlowScene.Stop();
            return 0;
        }
    }
}
