/*
 * Abstract base component for a networked avatar: subclasses supply its name, color, ownership
 * flag, ID, model swapping and visibility, while head, hand and AvatarName objects are set as
 * fields.
 */
using UnityEngine;

public abstract class NetAvatar : MonoBehaviour
{
    public GameObject HeadModel;
    public GameObject RightHandModel;
    public GameObject LeftHandModel;
    public GameObject AvatarName;

    public abstract string playerName { get; set; }

    public abstract Color playerColor { get; set; }
    public abstract bool isMine { get; set; }

    public abstract int ID { get; set; }
    public abstract void SetAvatarModels(GameObject newHead, GameObject newRightHand, GameObject newLeftHand);
    public abstract void SetVisibility(bool visibility);
}
