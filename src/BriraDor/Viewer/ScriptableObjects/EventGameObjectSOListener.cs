/*
 * Forwards GameObjects raised on its EventGameObjectSO to the Response UnityEvent, staying
 * registered only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BriraDor.Viewer.ScriptableObjects
{
    public class EventGameObjectSOListener : MonoBehaviour
    {
        public EventGameObjectSO Event;
        public GameObjectUnityEvent Response;

        void OnEnable()
        {
            Event.RegisterListener(this);
        }

        void OnDisable()
        {
            Event.UnregisterListener(this);
        }

        public void OnEventRaise(GameObject variable)
        {
            Response.Invoke(variable);
        }
    }

    /// <summary>
    /// Concrete subclass of UnityEvent&lt;GameObject&gt; used as the type of the Response field.
    /// </summary>
    [System.Serializable]
    public class GameObjectUnityEvent : UnityEvent<GameObject>
    {
    }
}
