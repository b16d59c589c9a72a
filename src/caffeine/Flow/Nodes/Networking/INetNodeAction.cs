/*
 * Networking operations a node action calls: claiming ownership, spawning and destroying objects
 * across the network, and checking host status and ownership.
 */
using UnityEngine;

namespace Caffeine.Flow.Nodes.Networking
{
    public interface INetNodeAction
    {
        void GetOwnership(GameObject gO);
        GameObject NetInstantiate(GameObject prefab, Vector3 position, Quaternion rotation, bool makeInteractable, bool syncTransform, InteractableInstantiateData interactableData, string idString);
        void NetDestroy(GameObject netGameObject, string idString);
        bool IsHost();
        bool IsMine(GameObject gO);
    }
}
