// Stand-in for Unity's scene templates (UnityEditor.SceneTemplate): instantiating a template makes a new scene
// and saves it at the given path.
using UnityEditor.SceneManagement;
using UnityEngine.SceneManagement;

namespace UnityEditor.SceneTemplate
{
    public class SceneTemplateAsset : UnityEngine.ScriptableObject { }
    public class InstantiationResult
    {
        public Scene scene { get; internal set; }
    }
    public static class SceneTemplateService
    {
        public static InstantiationResult Instantiate(SceneTemplateAsset sceneTemplate, bool loadAdditively, string newSceneOutputPath = null)
        {
            var scene = EditorSceneManager.NewScene(NewSceneSetup.DefaultGameObjects, loadAdditively ? NewSceneMode.Additive : NewSceneMode.Single);
            if (newSceneOutputPath != null) EditorSceneManager.SaveScene(scene, newSceneOutputPath);
            return new InstantiationResult { scene = scene };
        }
    }
}
