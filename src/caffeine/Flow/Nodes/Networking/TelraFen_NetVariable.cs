/*
 * Defines a flow node variable that carries a string id and exchanges its value with outside code.
 * Running the node broadcasts its id, type and value through a delegate, and NetUpdateVariable
 * writes an incoming value and continues the flow. The id is created once in edit mode and kept
 * from then on, unless NewID replaces it.
 */
using System;
using Caffeine.Flow.Nodes.Variables;
using Caffeine.Flow.Serialization;

using Sirenix.OdinInspector;
using UnityEngine;

using XNode;
#pragma warning disable 649

namespace Caffeine.Flow.Nodes.Networking
{
    [CreateNodeMenu("Flow/Networking/Variable/Net Variable")]

    
    public class TelraFen_NetVariable : TelraFen_Variable
    {
        public string idString;
        

        public void Awake() {
            OnCreate();
        }

        public void OnCreate() {
            // Generates an id only in edit mode and only when none is set, so an id that already
            // exists is kept.
            if (!Application.isPlaying && string.IsNullOrEmpty(idString)){
                idString = Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Replaces the id unconditionally, even when one is already set.
        /// </summary>
        public void NewID() {
            idString = Guid.NewGuid().ToString();
        }
        public delegate void OnNetVariableChange(string ID, SerializedType type, object value);
        public OnNetVariableChange onNetVariableChange;

        public override void Main()
        {
            base.Main();
            // Listeners receive the id, the node's Type and the boxed current value after the base
            // Main has run.
            onNetVariableChange?.Invoke(idString, Type, value.Value);
        }

        public virtual void NetUpdateVariable(SerializedType sentType, object sentValue)
        {
            // The cast follows the node's own Type, not sentType; an unboxing cast throws if the
            // sent object is another type, for example a boxed int sent to a Float variable. None
            // and unknown types return without calling Next.
            switch (Type)
            {
                case SerializedType.None:
                    return;
                case SerializedType.Bool:
                    value.Value = (bool)sentValue;
                    break;
                case SerializedType.String:
                    value.Value = (string)sentValue;
                    break;
                case SerializedType.Int:
                    value.Value = (int)sentValue;
                    break;
                case SerializedType.Float:
                    value.Value = (float)sentValue;
                    break;
                case SerializedType.Vector2:
                    value.Value = (Vector2)sentValue;
                    break;
                case SerializedType.Vector3:
                    value.Value = (Vector3)sentValue;
                    break;
                case SerializedType.Vector4:
                    value.Value = (Vector4)sentValue;
                    break;
                case SerializedType.Quaternion:
                    value.Value = (Quaternion)sentValue;
                    break;
                case SerializedType.Color:
                    value.Value = (Color)sentValue;
                    break;
                case SerializedType.Long:
                    value.Value = (long)sentValue;
                    break;
                default:
                    return;
            }
            Next();
        }
    }
}
