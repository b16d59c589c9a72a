/*
 * Adds ModelComponents to the models under an imported object and computes their pivots. It also
 * computes the combined world bounds of a hierarchy's renderers.
 */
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

        public void UpdateCalculatedPivotPositionsWith(GameObject obj)
        {
            // Without includeInactive, renderers on inactive objects get no ModelComponent and no
            // pivot. GetCollectedModelsBounds, by contrast, includes them.
            Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();

            foreach (Renderer renderer in renderers)
            {
                var modelComponent = renderer.gameObject.GetComponent<ModelComponent>();

                if (modelComponent == null)
                {
                    // A newly added component has not run Start yet, so CalculatePivotPosition is
                    // used because it finds the renderer itself.
                    modelComponent = renderer.gameObject.AddComponent<ModelComponent>();
                }
                
                modelComponent.CalculatePivotPosition();
            }
        }

        public static Bounds GetCollectedModelsBounds(GameObject obj)
        {
            // Starts from the first renderer's bounds, so only the models are inside the result;
            // with no renderers it is a zero box at the origin.
            var overallBounds = new Bounds();

            var renderers = obj.GetComponentsInChildren<Renderer>(true);
            if (renderers.Length > 0)
                overallBounds = renderers[0].bounds;

            foreach (var renderer in renderers)
            {
                overallBounds.Encapsulate(renderer.bounds);
            }

            return overallBounds;
        }
    }
}
