using BriraDor.Viewer.ScriptableObjects;
using UnityEngine;

/// <summary>
/// This class serve as bridge between the SO event system PanelsToolbarSystem Panels
/// and the Extras plugin bridge that uses Monovenets and Singleton as bridge
/// </summary>
public class PanelsBridgeManager : MonoBehaviour
{
    public EventGameObjectSO eventPanelParent;

    public static PanelsBridgeManager Instance { get; private set; }

    void Awake()
    {
        // The first instance wins. Later ones destroy their whole GameObject, not just this
        // component.
        if (Instance != null && Instance != this)
        {
            Debug.Log("destroying: " + gameObject.name + "---- from the script: " + GetType());

            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }

    public void SetPanelsParent(GameObject newParent)
    {
        // Only forwards to the event channel, so eventPanelParent must be assigned.
        eventPanelParent.Raise(newParent);
    }
}
