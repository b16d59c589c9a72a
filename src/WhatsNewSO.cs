/*
 * Empty ScriptableObject type; it declares no fields or methods.
 */
using UnityEngine;

public class WhatsNewSO : ScriptableObject {
    
}
