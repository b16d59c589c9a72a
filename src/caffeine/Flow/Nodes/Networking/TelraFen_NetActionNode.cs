/*
 * Shared base for networking flow nodes, holding a GUID string that identifies the node and two
 * action-manager slots, one networked and one local. Awake runs OnCreate, which fills idString
 * only in edit mode and only when it is empty, so an id once assigned is kept. NewID replaces it
 * unconditionally.
 */
using System;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Networking
{
    public abstract class TelraFen_NetActionNode : TelraFen_UpdatableNode
    {
        public string idString;

        public INetNodeAction netNodeActionManager = null;
        public INetNodeAction localNodeActionManager = null;

        public void Awake()
        {
            OnCreate();
        }

        public void OnCreate()
        {
            if (!Application.isPlaying && string.IsNullOrEmpty(idString))
            {
                //Generate a new uuid
                idString = System.Guid.NewGuid().ToString();
            }
        }

        public void NewID()
        {
            idString = System.Guid.NewGuid().ToString();
        }
    }
}
