/*
 * Reports whether any root object of a scene, or one of its descendants, carries a Course
 * component, returning at the first match; a scene with no root objects yields false.
 */
using UnityEngine.SceneManagement;

namespace Caffeine.Editor.Utilities
{
	public static class CourseUtility
	{
		public static bool IsCourseScene(this Scene scene)
		{
			UnityEngine.GameObject[] rootObjects = scene.GetRootGameObjects();

			foreach (var gameObject in rootObjects)
			{
				if (gameObject.GetComponentsInChildren<Runtime.Course.Course>().Length > 0)
				{
					return true;
				}
			}

			return false;
		}
	}
}
