/*
 * Makes copies of a node graph in which each kept node is a fresh clone wired to the other clones,
 * and remaps the GameObject and Component references that nodes hold from one hierarchy onto
 * another. The three copy methods run the same three passes. First they instantiate the graph and
 * clone nodes into the same list slots. Then they redirect ports from the source node list to the
 * copy's list. Last, they walk the copy backwards, dropping nulls and the node types that must not
 * survive. Node.graphHotfix is set before every node Instantiate so each clone starts bound to the
 * copy, and CopyNode and CopyIntoGraph hand network nodes fresh IDs with NewID.
 */
using UnityEngine;
using XNode;
using System.Reflection;
using System;
using Object = UnityEngine.Object;

using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Nodes.Pulse;
using Caffeine.Flow.Nodes.Events;
using Caffeine.Flow.Nodes.Networking;
using Caffeine.Flow.Nodes.Variables;

namespace Caffeine.Flow.Graphs
{
    /// <summary>
    /// Node graph whose copy helpers and CopyNode override drop or re-identify course event, pulse
    /// action, variable and network nodes.
    /// </summary>
    public class TelraFen_Graph : NodeGraph
    {
        public bool isPartOfPrefab;

        /// <summary>
        /// Returns a copy of this graph for saving, with course event nodes and null entries left
        /// out.
        /// </summary>
        public NodeGraph CopyToSave()
        {
            // Instantiating the graph copies its nodes list, but the entries still point at this
            // graph's node objects until the loop below swaps them for clones; skipped entries
            // stay shared.
            NodeGraph sceneGraph = Object.Instantiate(this);
            for (var i = 0; i < nodes.Count; i++)
            {
                // Null, course event and pulse action entries are not cloned; the empty braces
                // leave those slots untouched.
                if(nodes[i] == null || nodes[i] is TelraFen_CourseEvent || nodes[i] is TelraFen_PulseActionNode){}
                else
                {
                    // Set before Instantiate so the cloned node comes up already belonging to the
                    // copy rather than to this graph.
                    Node.graphHotfix = sceneGraph;
                    Node newNode = Object.Instantiate(nodes[i]);
                    newNode.graph = sceneGraph;
                    // The clone must sit at the same index as its source, because Redirect below
                    // pairs old and new nodes by position.
                    sceneGraph.nodes[i] = newNode;
                    newNode.name = newNode.name.Replace("(Clone)", "");
                    // Renaming runs once per cloned node, but only the first pass changes
                    // anything, and a graph with no clonable node keeps Unity's "(Clone)" suffix.
                    // Example: "Main Flow(Clone)" becomes "Main Flow (Instance)", then
                    // "MainFlow(Instance)", because the last step strips every space.
                    sceneGraph.name = sceneGraph.name.Replace("(Clone)", " (Instance)");
                    // Covers a source already named "X (Instance)": its clone "X
                    // (Instance)(Clone)" turns into "X (Instance) (Instance)", this collapses it
                    // to "X  (Instance)", and the space strip gives "X(Instance)".
                    sceneGraph.name = sceneGraph.name.Replace("(Instance) (Instance)", " (Instance)");
                    sceneGraph.name = sceneGraph.name.Replace(" ", "");
                }
            }
            for (int i = 0; i < sceneGraph.nodes.Count; i++)
            {
                if(sceneGraph.nodes[i] == null)
                {
                    continue;
                }
                foreach (NodePort port in sceneGraph.nodes[i].Ports)
                {
                    // Redirect rewrites each connection on this port that targets a node in the
                    // source list so it targets the node at the same index in the copy's list.
                    port.Redirect(nodes, sceneGraph.nodes);
                }
            }
            // Walks backwards so removing an entry does not shift the indexes still to be visited.
            for (int i = sceneGraph.nodes.Count - 1; i >= 0; i--)
            {
                if(sceneGraph.nodes[i] == null || sceneGraph.nodes[i] is TelraFen_CourseEvent || sceneGraph.nodes[i] is TelraFen_PulseActionNode)
                {
                    // Pulse action entries pass the outer test but match neither branch, so they
                    // stay in the returned copy.
                    if(sceneGraph.nodes[i] is TelraFen_CourseEvent)
                    {
                        // RemoveNode clears the node's connections before dropping it from the
                        // list, whereas RemoveAt below only drops the list slot.
                        sceneGraph.RemoveNode(sceneGraph.nodes[i]);
                    }
                    else if(sceneGraph.nodes[i] == null)
                    {
                        sceneGraph.nodes.RemoveAt(i);
                    }
                }
            }
            return sceneGraph;
        }

        /// <summary>
        /// Returns a copy meant to be placed into another graph: course event, pulse action and
        /// null entries are dropped, network nodes get new IDs, and the name is cleaned of
        /// suffixes.
        /// </summary>
        public NodeGraph CopyIntoGraph()
        {
            NodeGraph sceneGraph = Object.Instantiate(this);
            for (var i = 0; i < nodes.Count; i++)
            {
                if(nodes[i] == null || nodes[i] is TelraFen_CourseEvent || nodes[i] is TelraFen_PulseActionNode){}
                else
                {
                    Node.graphHotfix = sceneGraph;
                    Node newNode = Object.Instantiate(nodes[i]);
                    newNode.graph = sceneGraph;
                    sceneGraph.nodes[i] = newNode;
                    newNode.name = newNode.name.Replace("(Clone)", "");
                }
            }
            for (int i = 0; i < sceneGraph.nodes.Count; i++)
            {
                // Entries that were not cloned are skipped here, so their ports keep their
                // existing connections.
                if(sceneGraph.nodes[i] == null || sceneGraph.nodes[i] is TelraFen_CourseEvent || sceneGraph.nodes[i] is TelraFen_PulseActionNode)
                {
                    continue;
                }
                foreach (NodePort port in sceneGraph.nodes[i].Ports)
                {
                    port.Redirect(nodes, sceneGraph.nodes);
                }
            }
            // The loop runs backwards because RemoveAt shrinks the list. The
            // continue statements skip the ID step for entries that were just removed.
            for (int i = sceneGraph.nodes.Count - 1; i >= 0; i--)
            {
                if(sceneGraph.nodes[i] == null || sceneGraph.nodes[i] is TelraFen_CourseEvent || sceneGraph.nodes[i] is TelraFen_PulseActionNode)
                {
                    if(sceneGraph.nodes[i] is TelraFen_CourseEvent)
                    {
                        // RemoveAt removes only the list entry and leaves the shared source node's
                        // connections as they are.
                        sceneGraph.nodes.RemoveAt(i);
                        continue;
                    } else if(sceneGraph.nodes[i] is TelraFen_PulseActionNode)
                    {
                        sceneGraph.nodes.RemoveAt(i);
                        continue;
                    } else if(sceneGraph.nodes[i] == null)
                    {
                        sceneGraph.nodes.RemoveAt(i);
                        continue;
                    }
                }
                // The four type checks are independent, so a node matching more than one network
                // type gets NewID called once for each match.
                if(sceneGraph.nodes[i] is TelraFen_NetVariable)
                {
                    TelraFen_NetVariable netvar = sceneGraph.nodes[i] as TelraFen_NetVariable;
                    netvar.NewID();
                }
                if(sceneGraph.nodes[i] is TelraFen_NetNode)
                {
                    TelraFen_NetNode netvar = sceneGraph.nodes[i] as TelraFen_NetNode;
                    netvar.NewID();
                }
                if(sceneGraph.nodes[i] is TelraFen_NetUpdatableNode)
                {
                    TelraFen_NetUpdatableNode netvar = sceneGraph.nodes[i] as TelraFen_NetUpdatableNode;
                    netvar.NewID();
                }
                if(sceneGraph.nodes[i] is TelraFen_NetActionNode)
                {
                    TelraFen_NetActionNode netvar = sceneGraph.nodes[i] as TelraFen_NetActionNode;
                    netvar.NewID();
                }
            }
            // Net effect of these five lines: every "(Clone)", every "(Instance)" and every space
            // is removed. Example: "Main Flow(Clone)" becomes "Main Flow (Instance)", then
            // "MainFlow(Instance)", then "MainFlow".
            sceneGraph.name = sceneGraph.name.Replace("(Clone)", " (Instance)");
            sceneGraph.name = sceneGraph.name.Replace("(Instance) (Instance)", " (Instance)");
            sceneGraph.name = sceneGraph.name.Replace(" ", "");
            sceneGraph.name = sceneGraph.name.Replace("(Clone)", "");
            sceneGraph.name = sceneGraph.name.Replace("(Instance)", "");
            return sceneGraph;
        }


        /// <summary>
        /// Static form of CopyToSave for any graph. It also strips the three graph variable node
        /// types, and unlike the instance version it skips the excluded types when redirecting
        /// ports.
        /// </summary>
        public static NodeGraph CopyToSave(NodeGraph nodeGraph)
        {
            NodeGraph sceneGraph = Object.Instantiate(nodeGraph);
            for (var i = 0; i < nodeGraph.nodes.Count; i++)
            {
                if(nodeGraph.nodes[i] == null || nodeGraph.nodes[i] is TelraFen_CourseEvent || nodeGraph.nodes[i] is TelraFen_PulseActionNode){}
                else
                {
                    Node.graphHotfix = sceneGraph;
                    Node newNode = Object.Instantiate(nodeGraph.nodes[i]);
                    newNode.graph = sceneGraph;
                    sceneGraph.nodes[i] = newNode;
                    newNode.name = newNode.name.Replace("(Clone)", "");
                    sceneGraph.name = sceneGraph.name.Replace("(Clone)", " (Instance)");
                    sceneGraph.name = sceneGraph.name.Replace("(Instance) (Instance)", " (Instance)");
                    sceneGraph.name = sceneGraph.name.Replace(" ", "");
                }
            }
            for (int i = 0; i < sceneGraph.nodes.Count; i++)
            {
                if(sceneGraph.nodes[i] == null || sceneGraph.nodes[i] is TelraFen_CourseEvent || sceneGraph.nodes[i] is TelraFen_PulseActionNode)
                {
                    continue;
                }
                foreach (NodePort port in sceneGraph.nodes[i].Ports)
                {
                    port.Redirect(nodeGraph.nodes, sceneGraph.nodes);
                }
            }
            for (int i = sceneGraph.nodes.Count - 1; i >= 0; i--)
            {
                // Beyond the entries removed elsewhere, graph variable, graph net variable and
                // graph GameObject variable nodes are removed from the saved copy.
                if(sceneGraph.nodes[i] == null || sceneGraph.nodes[i] is TelraFen_CourseEvent || sceneGraph.nodes[i] is TelraFen_PulseActionNode || sceneGraph.nodes[i] is TelraFen_GraphNetVariableNode || sceneGraph.nodes[i] is TelraFen_GraphVariableNode || sceneGraph.nodes[i] is TelraFen_GraphGameObjectVariableNode)
                {
                    if(sceneGraph.nodes[i] is TelraFen_CourseEvent)
                    {
                        // Branches are tested in order, so a node that is both a course event and
                        // a variable node goes through RemoveAt here.
                        sceneGraph.nodes.RemoveAt(i);
                    } 
                    else if(sceneGraph.nodes[i] is TelraFen_GraphVariableNode)
                    {
                        // These variable nodes are clones whose ports were just redirected to
                        // other clones; RemoveNode clears those links so the surviving clones keep
                        // no connection to the removed node.
                        sceneGraph.RemoveNode(sceneGraph.nodes[i]);
                    }
                    else if(sceneGraph.nodes[i] is TelraFen_GraphNetVariableNode)
                    {
                        sceneGraph.RemoveNode(sceneGraph.nodes[i]);
                    }
                    else if(sceneGraph.nodes[i] is TelraFen_GraphGameObjectVariableNode)
                    {
                        sceneGraph.RemoveNode(sceneGraph.nodes[i]);
                    }
                    else if(sceneGraph.nodes[i] is TelraFen_PulseActionNode)
                    {
                        sceneGraph.nodes.RemoveAt(i);
                    }
                    else if(sceneGraph.nodes[i] == null)
                    {
                        sceneGraph.nodes.RemoveAt(i);
                    }
                }
            }
            return sceneGraph;
        }

        /// <summary>
        /// Adds a copy of original to this graph with no connections, and gives network node types
        /// a new ID so the copy does not share its source's.
        /// </summary>
        public override Node CopyNode(Node original)
        {
            Node.graphHotfix = this;

            var node = Instantiate(original);

            node.graph = this;

            // The instantiated copy's ports still list the original's connections, so they are
            // cleared before the node joins the graph.
            node.ClearConnections();
            nodes.Add(node);

            // Each inner check runs separately, so a node that matches several network types has
            // NewID called once per matching type.
            if(node is TelraFen_NetNode || node is TelraFen_NetUpdatableNode || node is TelraFen_NetVariable || node is TelraFen_NetActionNode)
            {
                if(node is TelraFen_NetNode)
                {
                    TelraFen_NetNode netvar = node as TelraFen_NetNode;
                    netvar.NewID();
                }
                if(node is TelraFen_NetUpdatableNode)
                {
                    TelraFen_NetUpdatableNode netvar = node as TelraFen_NetUpdatableNode;
                    netvar.NewID();
                }
                if(node is TelraFen_NetVariable)
                {
                    TelraFen_NetVariable netvar = node as TelraFen_NetVariable;
                    netvar.NewID();
                }
                if(node is TelraFen_NetActionNode)
                {
                    TelraFen_NetActionNode netvar = node as TelraFen_NetActionNode;
                    netvar.NewID();
                }
            }
            return node;
        }

        /// <summary>
        /// Points node fields that reference objects under oldGameObject at the matching objects
        /// under newGameObject. Matching is by position in the two child Transform arrays, so both
        /// hierarchies must have the same shape and order.
        /// </summary>
        public void FixReferences(GameObject oldGameObject, GameObject newGameObject)
            {
                // Passing true includes inactive children, so indexes stay aligned even when parts
                // of either hierarchy are disabled.
                Transform[] oldTransforms = oldGameObject.GetComponentsInChildren<Transform>(true);
                Transform[] newTransforms = newGameObject.GetComponentsInChildren<Transform>(true);

                foreach (Node node in nodes)
                {
                    if(node == null)
                    {
                        // break rather than continue, so a null entry stops processing of every
                        // node after it.
                        break;
                    }

                    Type nodeType = node.GetType();

                    // GetFields with no arguments returns only public fields, so private
                    // serialized fields are not remapped.
                    FieldInfo[] fields = nodeType.GetFields();
                    for (int i = 0; i < fields.Length; i++) 
                        {
                            // Output fields are skipped because their values are produced at
                            // runtime. The exception is TelraFen_GameObjectNode, whose GameObject
                            // fields are remapped even when they are outputs.
                            if(fields[i].FieldType == typeof(GameObject) && (GameObject)fields[i].GetValue(node) != null && (node is TelraFen_GameObjectNode || fields[i].GetCustomAttributes(typeof(Node.OutputAttribute), false).Length == 0))
                            {
                                // The match compares Transforms; Unity's null check on the cast
                                // above also skips destroyed objects.
                                Transform transformToFix = ((GameObject)fields[i].GetValue(node)).transform;
                                foreach (Transform oldTransform in oldTransforms) 
                                {
                                    if (oldTransform == transformToFix)
                                    {
                                        int index = Array.IndexOf(oldTransforms, oldTransform);
                                        // Example: if the old reference is the third Transform
                                        // under oldGameObject, the field receives the GameObject
                                        // of the third Transform under newGameObject.
                                        fields[i].SetValue(node, newTransforms[index].gameObject);
                                        
                                        // Property get and set nodes have
                                        // UpdateSerializedObjProperty called after the GameObject
                                        // field is replaced, with the new object already in place.
                                        if(node is TelraFen_SetPropertyNode)
                                        {
                                            TelraFen_SetPropertyNode state = node as TelraFen_SetPropertyNode;
                                            state.UpdateSerializedObjProperty();
                                        }                                        
                                        if(node is TelraFen_GetPropertyNode)
                                        {
                                            TelraFen_GetPropertyNode state = node as TelraFen_GetPropertyNode;
                                            state.UpdateSerializedObjProperty();
                                        }
                                        
                                    }
                                }
                            }
                            // Unlike the GameObject case, output Component fields are skipped even
                            // on TelraFen_GameObjectNode.
                            if(fields[i].FieldType.IsSubclassOf(typeof(Component)) && (Component)fields[i].GetValue(node) != null && fields[i].GetCustomAttributes(typeof(Node.OutputAttribute), false).Length == 0)
                            {
                                Transform transformFromGameObject = ((Component)fields[i].GetValue(node)).transform;
                                foreach (Transform oldTransform in oldTransforms) 
                                {
                                    if (oldTransform == transformFromGameObject)
                                    {
                                        int index = Array.IndexOf(oldTransforms, oldTransform);

                                        // GetComponent returns the first component of the field's
                                        // type on the new object, or null if it has none, and that
                                        // result is stored either way.
                                        fields[i].SetValue(node, newTransforms[index].gameObject.GetComponent(fields[i].FieldType));
                                    }
                                }
                            }
                            // Strings are enumerable but excluded, and only enumerables that also
                            // implement IList are handled below.
                            if(typeof(System.Collections.IEnumerable).IsAssignableFrom(fields[i].FieldType) && fields[i].FieldType != typeof(string) && fields[i].GetCustomAttributes(typeof(Node.OutputAttribute), false).Length == 0 && fields[i].GetValue(node) != null)
                            {
                                if(fields[i].GetValue(node) is System.Collections.IList iList)
                                {
                                    try
                                    {
                                        // Needs a public parameterless constructor:
                                        // List<GameObject> works, but an array type such as
                                        // GameObject[] throws, the catch swallows it, and the
                                        // field keeps its old value.
                                        object newList = System.Activator.CreateInstance(fields[i].FieldType);

                                        System.Collections.IList newList2 = (System.Collections.IList)newList;

                                        for(int a = 0; a < iList.Count; a++)
                                        {
                                            object currentObj = iList[a];
                                            if(newList2 != null)
                                            {
                                                // Every element is copied first, including
                                                // non-GameObjects and nulls, so the new list has the
                                                // same count and order before any remapping.
                                                newList2.Add(currentObj);
                                            }

                                            if(currentObj is GameObject)
                                            {
                                                // Unity's null check skips null or destroyed
                                                // GameObjects, which stay in the new list unchanged.
                                                if((GameObject)currentObj == null) continue;

                                                Transform transformFromMesh = ((GameObject)currentObj).transform;
                                                foreach (Transform oldTransform in oldTransforms) 
                                                {
                                                    if (oldTransform == transformFromMesh)
                                                    {
                                                        int index = Array.IndexOf(oldTransforms, oldTransform);
                                                        int listIndex = iList.IndexOf(currentObj);
                                                        // Writes by the loop index a, so the remapped object
                                                        // lands in the same slot as the old one.
                                                        newList2[a] = newTransforms[index].gameObject;
                                                    }
                                                }
                                            }
                                        }
                                        // The field gets the new list while the old list object is
                                        // left unchanged, so anything else holding that list still
                                        // sees the old references.
                                        fields[i].SetValue(node, newList2);
                                    }
                                    catch(Exception)
                                    {
                                    }
                                }
                            }
                        }
                }
            }
    }

}
