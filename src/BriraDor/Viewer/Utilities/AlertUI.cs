using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BriraDor.Viewer.Utilities
{
	/// <summary>
	/// <para>Namespace: BriraDor.Viewer.Utilities</para>
	/// <para>Class: <c>AlertUI</c></para>
	/// <para>Description: Supports the AlertPresenter class, displaying
	/// alerts and invoking their listeners from the buttons.
	/// </para>
	/// </summary>
    public class AlertUI : MonoBehaviour
    {
        [UnityEngine.Header("Text")]
        [UnityEngine.Tooltip("The text field that should be used to display the alert title.")]
        public TMP_Text TitleText;
        [UnityEngine.Tooltip("The text field that should be used to display the alert message.")]
        public TMP_Text MessageText;
        [UnityEngine.Tooltip("The text field that belongs to the cancel action button.")]
        public TMP_Text CancelActionButtonText;
        [UnityEngine.Tooltip("The text field that belongs to the default action button.")]
        public TMP_Text DefaultActionButtonText;

        [UnityEngine.Header("Buttons")]
        [UnityEngine.Tooltip("The button that will be used for cancelling the alert.")]
        public Button CancelActionButton;
        [UnityEngine.Tooltip("The button that will be used for confirming the alert.")]
        public Button DefaultActionButton;
        
        [UnityEngine.Header("Background Mask Object")]
        public GameObject MaskObject;

        /// <summary>
        /// Remembers the alert whose listeners the buttons invoke.
        /// </summary>
        private Alert _alert;

        /// <summary>
        /// The mask is hidden whenever this UI is disabled or destroyed.
        /// </summary>
        private void OnDisable()
        {
            if (MaskObject != null)
                MaskObject.SetActive(false);
        }

        /// <summary>
        /// Unity also calls Reset when the component is added or reset in the editor; it needs all
        /// four text fields to be assigned.
        /// </summary>
        private void Reset()
        {
            // Restores the default texts so an empty field in an alert never shows text left over
            // from a previous alert.
            TitleText.text = "Title";
            MessageText
                .text = "Message";
            CancelActionButtonText.text = "Cancel";
            DefaultActionButtonText.text = "OK";
        }

		/// <summary>
		/// <para>Name: DisplayAlert</para>
		/// <para>Description: Displays the given alert arguement.</para>
		/// <para><b>Param:</b> Alert alert.</para>
		/// </summary>
        public void DisplayAlert(Alert alert)
        {
            // The second check also catches destroyed Unity-backed objects that compare equal to
            // null.
            if (alert == null || alert.Equals(null)) return;

            // Defaults are written first, and then only non-blank alert strings replace them.
            Reset();
            _alert = alert;

            if (MaskObject != null)
                MaskObject.SetActive(true);
            // Activates the object so the dialog becomes visible even if the prefab was saved
            // inactive.
            if (!gameObject.activeSelf) gameObject.SetActive(true);
            if (!string.IsNullOrWhiteSpace(alert.Title)) TitleText.text = alert.Title;
            if (!string.IsNullOrWhiteSpace(alert.Message)) MessageText.text = alert.Message;
            if (!string.IsNullOrWhiteSpace(alert.CancelActionTitle)) CancelActionButtonText.text = alert.CancelActionTitle;
            if (!string.IsNullOrWhiteSpace(alert.DefaultActionTitle)) DefaultActionButtonText.text = alert.DefaultActionTitle;

            // Show Cancel/Cancel Action
            CancelActionButton.gameObject.SetActive(alert.ShowCancelAction);
            DefaultActionButton.gameObject.SetActive(alert.ShowDefaultAction);

            // Any earlier registration is removed before adding, so displaying more than once on
            // the same UI keeps a single invocation per click.
            DefaultActionButton.onClick.RemoveListener(InvokeDefaultActions);
            CancelActionButton.onClick.RemoveListener(InvokeCancelActions);
            DefaultActionButton.onClick.AddListener(InvokeDefaultActions);
            CancelActionButton.onClick.AddListener(InvokeCancelActions);
        }

		/// <summary>
		/// <para>Name: InvokeDefaultActions</para>
		/// <para>Description: Invokes the default action.</para>
		/// <para><b>Param:</b> None.</para>
		/// <para><b>Returns:</b> None.</para>
		/// <para><b>Raises:</b> System.Action.</para>
		/// </summary>
        private void InvokeDefaultActions()
        {
            // A null list or a null listener entry is skipped instead of throwing.
            _alert?.DefaultActionListeners?.ForEach(action => { action?.Invoke(_alert); });
        }

		/// <summary>
		/// <para>Name: InvokeCancelActions</para>
		/// <para>Description: Invokes the cancel action.</para>
		/// <para><b>Param:</b> None.</para>
		/// <para><b>Returns:</b> None.</para>
		/// <para><b>Raises:</b> System.Action.</para>
		/// </summary>
        private void InvokeCancelActions()
        {
            _alert?.CancelActionListeners?.ForEach(action =>
            {
                action?.Invoke(_alert);
            });
        }
    }
}
