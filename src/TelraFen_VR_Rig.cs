/*
 * Holds references to a VR rig's hand objects, models and pointers, plus the transforms used for
 * hand sync.
 */
using UnityEngine;

public class TelraFen_VR_Rig : MonoBehaviour {

    public GameObject RightHand;
    public GameObject LeftHand;
    public GameObject RightHandModel;
    public GameObject LeftHandModel;
    public GameObject RightHandPointer;
    public GameObject LeftHandPointer;

    public Transform RightHandSyncObject;
    public Transform LeftHandSyncObject;

    public void Start() {
        // Unassigned sync transforms default to the pointer transforms; values set in the
        // inspector are kept.
        if(RightHandSyncObject == null && RightHandPointer != null) RightHandSyncObject = RightHandPointer.transform;
        if (LeftHandSyncObject == null && LeftHandPointer != null) LeftHandSyncObject = LeftHandPointer.transform;
    }
}
