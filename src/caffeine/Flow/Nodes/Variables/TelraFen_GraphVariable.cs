/*
 * Serializable graph variable: a SerializedType, its SerializedParameter value, a display name,
 * and a GUID id assigned on construction.
 */
using Caffeine.Flow.Serialization;
using System;
using UnityEngine;

namespace Caffeine.Flow.Nodes.Variables
{
    [Serializable]
    public class TelraFen_GraphVariable
    {
        [SerializeField] public SerializedType Type;
        [SerializeField] public SerializedParameter value;
        [SerializeField] public string Name;
        [SerializeField] public string idString;

        public TelraFen_GraphVariable()
        {
            idString = Guid.NewGuid().ToString();
            return;
        }
    }
}
