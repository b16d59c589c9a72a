using System;
using UnityEngine;

namespace Caffeine.Variables
{
    /// <summary>
    /// Shared bool asset; subscribers get every set, even when the value is unchanged.
    /// </summary>
    [CreateAssetMenu(menuName = "Caffeine/Variable/Bool", fileName = "NewBoolVariable.asset")]
    public class BoolVariableSO : ScriptableObject, IVariable<bool>
    {
        /// <summary>
        /// Setting Value directly skips the subscribers; use SetValueAndNotify for that.
        /// </summary>
        [field: SerializeField] // Serialize this property in the Unity Inspector
        public bool Value { get; set; }

        // Declare an event that can be subscribed to by other classes
        private event Action<bool> Subscribers;

        /// <summary>
        /// Sets the value of the variable and notifies all subscribers about the new value.
        /// </summary>
        /// <param name="value">The new value to set for the variable.</param>
        public void SetValueAndNotify(bool value)
        {
            // Update the variable's value
            Value = value;
            // Invoke the event to notify all subscribers of the change
            Subscribers?.Invoke(Value);
        }
        
        /// <summary>
        /// Toggles the value of the variable and notifies all subscribers about the new value.
        /// </summary>
        public void ToggleAndNotify()
        {
            // Always notifies, since a toggle always changes the value.
            Value = !Value;
            // Invoke the event to notify all subscribers of the change
            Subscribers?.Invoke(Value);
        }

        /// <summary>
        /// Subscribes a method to be called when the variable's value changes.
        /// </summary>
        /// <param name="subscriber">The method to call when the value changes. It must match the Action&lt;T&gt; signature.</param>
        /// <param name="notifyCurrentValue">Whether it should call the subscriber right away with the current value</param>
        public void Subscribe(Action<bool> subscriber, bool notifyCurrentValue = false)
        {
            Subscribers += subscriber;

            if (notifyCurrentValue)
            {
                // Only this subscriber gets the current value; the others are not called.
                subscriber?.Invoke(Value);
            }
        }
        
        /// <summary>
        /// Unsubscribes a method from being called when the variable's value changes.
        /// </summary>
        /// <param name="subscriber">The method to unsubscribe from the event. It must match the Action&lt;T&gt; signature.</param>
        public void Unsubscribe(Action<bool> subscriber)
        {
            // Remove the method from the event
            Subscribers -= subscriber;
        }
        
        /// <summary>
        /// Edits in the Inspector also notify the subscribers.
        /// </summary>
        private void OnValidate()
        {
            Subscribers?.Invoke(Value);
        }
    }
}
