using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Rendering;

namespace Caffeine.Runtime.Course
{
    [System.Serializable]
    [ExecuteInEditMode]
    public class ModelManager : MonoBehaviour
    {
        public void NewModelImported(GameObject obj)
        {
            UpdateCalculatedPivotPositionsWith(obj);
        }

        /// <summary>
        /// Adds a ModelComponent to every active renderer object that lacks one, then recalculates
        /// its pivot from world bounds.
        /// </summary>
        public void UpdateCalculatedPivotPositionsWith(GameObject obj)
        {
            Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();

            foreach (Renderer renderer in renderers)
            {
                var modelComponent = renderer.gameObject.GetComponent<ModelComponent>();

                if (modelComponent == null)
                {
                    modelComponent = renderer.gameObject.AddComponent<ModelComponent>();
                }
                
                modelComponent.CalculatePivotPosition();
            }
        }

        public static Bounds GetCollectedModelsBounds(GameObject obj)
        {
            // Starts from an empty box at the origin, so the result always contains the origin
            // even when the models are far from it; with no renderers it is a zero box.
            var overallBounds = new Bounds();

            var renderers = obj.GetComponentsInChildren<Renderer>(true);

            foreach (var renderer in renderers)
            {
                overallBounds.Encapsulate(renderer.bounds);
            }

            return overallBounds;
        }
    }
}
