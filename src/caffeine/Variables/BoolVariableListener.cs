/*
 * Relays a BoolVariableSO's value to a UnityEvent while the component is enabled; subscribing with
 * true also fires the event with the current value on every enable.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Caffeine.Variables
{
    public class BoolVariableListener : MonoBehaviour
    {
        [SerializeField] private BoolVariableSO variable;
        
        [SerializeField] private UnityEvent<bool> @event;

        private void OnEnable()
        {
            variable.Subscribe(OnVariableChanged, true);
        }

        private void OnVariableChanged(bool value)
        {
            @event.Invoke(value);
        }

        private void OnDisable()
        {
            variable.Unsubscribe(OnVariableChanged);
        }
    }
}
