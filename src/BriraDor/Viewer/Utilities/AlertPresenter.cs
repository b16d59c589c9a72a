using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Events;

namespace BriraDor.Viewer.Utilities
{
	/// <summary>
	/// <para>Namespace: BriraDor.Viewer.Utilities</para>
	/// <para>Class: <c>AlertPresenter</c></para>
	/// <para>Description: A supporting class for the Alert class
	/// that sends and invokes recieved alerts, and handles users'
	/// feedback from the UI</para>
	/// </summary>
    public class AlertPresenter : MonoBehaviour
    {
        /// <summary>
        /// The alert currently shown stays at the head of this list until it is dismissed.
        /// </summary>
        [UnityEngine.Header("Data")]
        [UnityEngine.Tooltip("A queue of alerts that are pending presentation to the user.")]
        public List<Alert> AlertQueue = new List<Alert>();
        [UnityEngine.Tooltip("This will hold a reference to the current alert, if one is being presented.")]
        public Alert CurrentAlert;
        [UnityEngine.Tooltip("This will hold a reference to the current alert ui, if one is being presented.")]
        public AlertUI CurrentAlertUI;
        [UnityEngine.Tooltip("This indicates if an alert is currently being presented or not.")]
        public bool DisplayingAlert = false;
        [UnityEngine.Tooltip("This will hold a reference to the current alert game object, if one is being presented.")]
        public GameObject CurrentAlertGameObject;

        [UnityEngine.Header("Configuration")]
        [UnityEngine.Tooltip("The text field that should be used to display the alert title.")]
        public Canvas TargetCanvas;
        [UnityEngine.Tooltip("The prefab that should be used to display the alert message in the desktop ui.")]
        public GameObject DesktopAlertPrefab;
        [UnityEngine.Tooltip("The prefab that should be used to display the alert message in the mobile ui.")]
        public GameObject MobileAlertPrefab;
        
        /// <summary>
        /// Presentation is deferred to Update; the lock guards this list against additions made
        /// from other threads.
        /// </summary>
        private List<System.Action> StoredAlerts = new List<System.Action>();

        private void PresentAlert(Alert alert)
        {
	        lock (StoredAlerts)
	        {
		        // Queuing the action instead of running it at once means the Instantiate call
		        // happens on the main thread during Update.
		        StoredAlerts.Add(CreatePresentAlertAction(alert));
	        }
        }
        
        private System.Action CreatePresentAlertAction(Alert alert)
        {
	        return () =>
	        {
		        // A null alert is logged and dropped, but it stays in AlertQueue and
		        // DisplayingAlert is cleared.
		        if (alert == null)
		        {
			        Debug.Log(ToString() + " - PresentAlert: Alert parameter cannot be null.");
			        DisplayingAlert = false;
			        return;
		        }

		        if (TargetCanvas == null)
		        {
			        Debug.Log(ToString() + " - PresentAlert: TargetCanvas property cannot be null.");
			        DisplayingAlert = false;
			        return;
		        }

		        // The flag is set before instantiation, so a failure later in this action still
		        // blocks the queue.
		        DisplayingAlert = true;
		        CurrentAlert = alert;

		        // IsMobileRatio also sets the screen orientation as a side effect.
		        GameObject alertPrefab = AspectRatioFinder.IsMobileRatio() ? MobileAlertPrefab : DesktopAlertPrefab;

		        CurrentAlertGameObject = Instantiate(alertPrefab, TargetCanvas.transform.position, TargetCanvas.transform.rotation, TargetCanvas.transform);
		        CurrentAlertUI = CurrentAlertGameObject.GetComponentInChildren<AlertUI>();

		        // A prefab without an AlertUI is left on screen with no buttons wired to dismiss
		        // it.
		        if (CurrentAlertUI == null) return;

		        // These presenter handlers dismiss the alert and advance the queue; the listeners
		        // that AlertUI adds after them invoke the alert's listeners once per click.
		        CurrentAlertUI.CancelActionButton.onClick.AddListener(CancelActionButtonPressed);
		        CurrentAlertUI.DefaultActionButton.onClick.AddListener(DefaultActionButtonPressed);

		        CurrentAlertUI.DisplayAlert(CurrentAlert);
	        };
        }

        void Update()
        {
	        // Pending presentations run on the frame after they are queued.
	        InvokePending();
        }

        private void InvokePending()
        {
	        lock (StoredAlerts)
	        {
		        // Actions queued inside a callback would modify the list during enumeration; here
		        // the actions only instantiate, so they do not queue more.
		        foreach (System.Action action in StoredAlerts)
		        {
			        if (action == null) continue;

			        action();
		        }

		        StoredAlerts.Clear();
	        }
        }
        
        public void DismissAlert()
        {
	        // Remove takes only the first match, so an alert queued twice is shown twice.
	        AlertQueue.Remove(CurrentAlert);
	        DisplayingAlert = false;

	        // Throws if no alert object exists, for example when dismissing twice.
	        Destroy(CurrentAlertGameObject.gameObject);

	        CurrentAlertGameObject = null;
	        CurrentAlert = null;
	        CurrentAlertUI = null;
        }

        private void RunAlertQueue()
        {
	        // Only the head alert is presented, and only when none is being shown, which enforces
	        // one alert at a time.
	        if (AlertQueue == null || !AlertQueue.Any()) return;

	        if (DisplayingAlert) return;

	        // DisplayingAlert is set here, before Update runs the presentation, so a second
	        // QueueAlert call in the same frame does not present the head alert again.
	        var alert = AlertQueue.First();

	        DisplayingAlert = true;
	        PresentAlert(alert);
        }

        public void QueueAlert(Alert alert)
        {

	        AlertQueue.Add(alert);
	        RunAlertQueue();
        }

        public void CancelActionButtonPressed()
        {
	        DismissAlert();

	        // Advances to the next alert; the presentation takes effect on the next Update.
	        if (AlertQueue.Any())
		        RunAlertQueue();
        }

        public void DefaultActionButtonPressed()
        {
	        // Same order as cancel: dismiss, then advance.
	        DismissAlert();

	        if (AlertQueue.Any())
		        RunAlertQueue();
        }
    }
}
