// Host example: does the Unity editor's part for the Caffeine package.
//   play [frames]   builds a small scene in code (a cube whose TelraFen_SceneGraph holds a Flow graph of the
//                   package's own nodes), enters play mode and runs Awake, Start and the given number of frames.
// Any other first word goes to the editor commands (EditorCommands.Run), when that part is present.
using System.Reflection;
using UnityHost;

if (args.Length > 0 && args[0] == "play")
    return PlayCommand.Run(args.Skip(1).ToArray());

var editorCommands = typeof(Editor).Assembly.GetType("UnityHost.EditorCommands")?.GetMethod("Run", BindingFlags.Public | BindingFlags.Static);
if (args.Length > 0 && editorCommands != null)
    return (int)editorCommands.Invoke(null, new object[] { args });

Console.WriteLine("usage: UnityHost play [frames]");
return 1;
