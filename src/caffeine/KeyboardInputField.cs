/*
 * OpenKeyboard raises openKeyboardEvent with this component's GameObject and ignores its string
 * argument.
 */
using BriraDor.Viewer.ScriptableObjects;
using UnityEngine;

namespace Caffeine
{
    public class KeyboardInputField : MonoBehaviour
    {
        public EventGameObjectSO openKeyboardEvent;
        public void OpenKeyboard(string s)
        {
            openKeyboardEvent.Raise(gameObject);
        }
    }
}
