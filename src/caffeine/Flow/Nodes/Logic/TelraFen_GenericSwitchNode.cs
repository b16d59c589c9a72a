/*
 * Branches flow on an int, float or string value. On an event it reads the Condition input, tests
 * it against each case's text, and fires the node on the matching case's output port, or on
 * Default if nothing matches. Case ports are dynamic outputs named "CasesList " plus the case
 * index. SwitchCondition records the detected input type next to its typed value fields.
 */
using System;
using System.Collections.Generic;
using Caffeine.Flow.Nodes.Actions;
using XNode;

namespace Caffeine.Flow.Nodes.Logic
{
    [Serializable]
    public class SwitchCondition
    {
        /// <summary>
        /// Inside this class, Type names the nested enum, not System.Type.
        /// </summary>
        public Type conditionType;
        public int intValue;
        public float floatValue;
        public string stringValue;
        
        public enum Type
        {
            Int,
            Float,
            String,
        }
        
        /// <summary>
        /// Returns the boxed field that matches conditionType. A value outside the enum gives null.
        /// </summary>
        public object GetValue()
        {
            switch (conditionType)
            {
                case Type.Int:
                    return intValue;
                case Type.Float:
                    return floatValue;
                case Type.String:
                    return stringValue;
                default:
                    return null;
            }
        }
    }
    
    [CreateNodeMenu("Flow/Logic/Switch (Int, String, Float)")]
    public class TelraFen_GenericSwitchNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.None)]
        public SwitchCondition Condition;

        public List<string> CasesList;

        [Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public EventPort Default;

        /// <summary>
        /// New nodes start with a String condition and an empty case list.
        /// </summary>
        public TelraFen_GenericSwitchNode()
        {
            Condition = new SwitchCondition()
            {
                conditionType = SwitchCondition.Type.String,
            };
            
            CasesList = new List<string>();
        }
        
        public override void Main()
        {
            
        }

        public override void Event()
        {
            if (!initialized) InitializeConnectedNodes();
            
            //Retrieve Only if connection exists
            object conditionValue = GetInputValue<object>("Condition");

            if (conditionValue == null)
                DefaultRoute();
            else
            {
                //Convert To Known Type
                switch (conditionValue)
                {
                    case int i:
                        Condition.conditionType = SwitchCondition.Type.Int;
                        break;
                    case float f:
                        Condition.conditionType = SwitchCondition.Type.Float;
                        break;
                    case string s:
                        Condition.conditionType = SwitchCondition.Type.String;
                        break;
                    default:
                        DefaultRoute();
                        return;
                }
                
                var foundCondition = false;
                
                //Search which case meets the condition
                foreach (string str in CasesList)
                {
                    // Case texts are parsed according to the input's type. For an int input of 5
                    // and cases "a", "5", "7": "a" fails to parse, "5" matches, and index 1 is
                    // used. Float cases go through float.TryParse with the current culture and an
                    // exact == test. String cases are compared with the input's ToString.
                    switch (Condition.conditionType)
                    {
                        case SwitchCondition.Type.Int:
                            if (int.TryParse(str, out var inputInt))
                            {
                                foundCondition = inputInt == (int)conditionValue;
                            }
                            break;
                        case SwitchCondition.Type.Float:
                            if (float.TryParse(str, out var inputFloat))
                            {
                                foundCondition = inputFloat == (float)conditionValue;
                            }
                            break;
                        case SwitchCondition.Type.String:
                            foundCondition = conditionValue.ToString() == str;
                            break;
                        default:
                            continue;
                    }

                    // Check If case was found,
                    if (!foundCondition) continue;
                    
                    //next node connection found, 
                    int index = CasesList.IndexOf(str);
                    
                    string inputStr = string.Format("CasesList {0}", index);
                    var outNodePort = GetPort(inputStr);
                    var connection = outNodePort?.Connection;

                    // A matched case with no connection does not end the search, so later cases
                    // are still checked.
                    if (connection == null)
                    {
                        continue;
                    }
            
                    var nextNode = connection.node as TelraFen_UpdatableNode;
            
                    //Check if node exists, If Yes, go to the next node in the path 
                    if (nextNode != null)
                    {
                        //Fire Case
                        nextNode.Event();
                    }
                    
                    // At most one case fires per event. The loop stops after the first matched
                    // case that has a connected port.
                    break;
                }
                
                if (!foundCondition)
                {
                    DefaultRoute();
                }
            }
        }

        /// <summary>
        /// Fires the node on the Default output if it is an updatable node. With no connection,
        /// nothing happens.
        /// </summary>
        private void DefaultRoute()
        {
            //Next output node connected to default,
            NodePort outNode = GetOutputPort("Default");
            var connection = outNode.Connection;
            var nextNode = connection?.node as TelraFen_UpdatableNode;
            
            //Check if node exists, If Yes, go to the next node in the path 
            if (nextNode != null)
            {
                //Fire
                nextNode.Event();
            }
        }
    }
}
