/*
 * Once at startup it waits for the end of the first frame. It then searches every loaded scene,
 * including inactive objects, for transforms named "app" in any letter case and sends each one
 * LoadCourseContent; objects without that method are ignored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Linq;

namespace Caffeine.Runtime.Course
{
    public class CourseModule : MonoBehaviour
    {
        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();

            var numScenes = SceneManager.sceneCount;
            for (int i = 0; i < numScenes; i++)
            {
                var scene = SceneManager.GetSceneAt(i);

                foreach (var goItem in scene.GetRootGameObjects())
                {
                    var allChildren = goItem.GetComponentsInChildren<Transform>(true)
                        .Where(t => t.name.ToLower() == "app");

                    foreach (var t in allChildren)
                    {
                        t.gameObject.SendMessage("LoadCourseContent", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }
}
