using System;
using System.Collections.Generic;

namespace BriraDor.Viewer.Utilities
{
	/// <summary>
	/// <para>Namespace: BriraDor.Viewer.Utilities</para>
	/// <para>Class: <c>Alert</c></para>
	/// <para>Description: Alert class used to store alert messages
	/// and user feedback. From here you can send an Alert to the
	/// AlertPresenter and where you react to their actions via the
	/// alert.CancelActionListeners and alert.DefaultActionListeners
	/// respectively.
	/// </para>
	/// </summary>
    [Serializable]
    public class Alert
    {
        /// <summary>
        /// Empty or whitespace text fields keep the UI defaults of Title, Message, Cancel and OK
        /// that AlertUI sets.
        /// </summary>
        [UnityEngine.Header("Alert Messages")]
        [UnityEngine.Tooltip("The title for the alert.")]
        public string Title;
        [UnityEngine.Tooltip("The message for the alert.")]
        public string Message;
        [UnityEngine.Tooltip("The title for the cancel action.")]
        public string CancelActionTitle;
        [UnityEngine.Tooltip("The title for the default action.")]
        public string DefaultActionTitle;

        /// <summary>
        /// Hidden buttons cannot be clicked, so that button's listeners never run.
        /// </summary>
        [UnityEngine.Header("Buttons")]
        [UnityEngine.Tooltip(
            "Set this to configure the visibility of the cancel " +
            "action button, the default is true.")]
        public bool ShowCancelAction = true;
        [UnityEngine.Tooltip(
            "Set this to configure the visibility of the default " +
            "action button, the default is true.")]
        public bool ShowDefaultAction = true;

        /// <summary>
        /// Unity cannot serialize Action lists, so these listeners exist only at runtime and must
        /// be added from code.
        /// </summary>
        [UnityEngine.Header("Events")]
        [UnityEngine.Tooltip(
            "Use this to register Disable User Interaction Listeners.")]
        public List<System.Action<Alert>> CancelActionListeners =
            new List<System.Action<Alert>>();
        /// <summary>
        /// Each listener receives the alert that was answered, so one handler can serve many
        /// alerts.
        /// </summary>
        [UnityEngine.Tooltip(
            "Use this to register Enable User Interaction Listeners.")]
        public List<System.Action<Alert>> DefaultActionListeners =
            new List<System.Action<Alert>>();
    }
}
