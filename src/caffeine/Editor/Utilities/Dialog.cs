/*
 * Editor dialog that shows a message, an optional utility toggle and button, and a set of option
 * buttons, and lets a caller await how it closed. Ask creates the window, fills its properties and
 * then awaits _tcs. CreateGUI builds the UI from a UXML asset, looks up the named elements that
 * the property setters write to, and schedules ResizeToContent to fit the window to its laid-out
 * content. The task completes with true when a closing option is clicked, and with false when the
 * window is destroyed any other way.
 */
using System;
using System.Threading.Tasks;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Editor.Utilities
{
	public class Dialog : EditorWindow
	{
		/// <summary>
		/// The first TrySetResult wins, so the false from OnDestroy after an option calls Close is
		/// ignored.
		/// </summary>
		private TaskCompletionSource<bool> _tcs;

		private Label _messageLabel;
		private Toggle _utilityToggle;
		private Button _utilityButton;
		private VisualElement _optionsContainer, _container;

		private Option _utilityOption;
		private Option[] _options;

		public string Message
		{
			get => _messageLabel?.text;
			set
			{
				if (_messageLabel != null)
				{
					_messageLabel.text = value;
				}
			}
		}

		public string UtilityToggleText
		{
			get => _utilityToggle?.text;
			set
			{
				_utilityToggle.text = value;
				// A null or empty text hides the toggle entirely.
				_utilityToggle.style.display = string.IsNullOrEmpty(_utilityToggle.text) ? DisplayStyle.None : DisplayStyle.Flex;
			}
		}

		public Option UtilityOption
		{
			get => _utilityOption;
			set
			{
				_utilityOption = value;
				if (_utilityOption != null)
				{
					_utilityButton.style.display = DisplayStyle.Flex;
					_utilityButton.text = _utilityOption.Name;
					// Every action receives the current toggle state, so one toggle serves as a
					// shared checkbox for all buttons.
					_utilityButton.clicked += () => _utilityOption.Action.Invoke(_utilityToggle.value);
				}
				else
				{
					_utilityButton.style.display = DisplayStyle.None;
				}
			}
		}

		public Option[] Options
		{
			get => _options;
			set
			{
				_options = value;

				foreach (var o in _options)
				{
					var currentOption = o;
					var optionButton = new Button(() =>
					{
						currentOption?.Action?.Invoke(_utilityToggle.value);
						// An option flagged DontCloseWindow runs its action but leaves the dialog
						// open and the task pending.
						if ((currentOption?.Flags & Option.OptionFlags.DontCloseWindow) == 0)
						{
							_tcs.TrySetResult(true);
							Close();
						}
					})
					{
						text = currentOption.Name
					};

					_optionsContainer?.Add(optionButton);
				}
			}
		}

		public static async Task<bool> Ask(string title = null, string message = null, string utilityToggleText = null, Option utilityOption = null, params Option[] options)
		{
			var window = CreateWindow<Dialog>();
			// Sets an initial 300x100 rect centred on the screen resolution; for example,
			// 1920x1080 gives x 810 and y 440. ResizeToContent replaces this rect later.
			window.position = new Rect(
				(Screen.currentResolution.width * 0.5f) - 150,
				(Screen.currentResolution.height * 0.5f) - 100,
				300, 100
			);

			window.Focus();

			window.titleContent = new GUIContent(title);
			window.Message = message;
			window.UtilityToggleText = utilityToggleText;
			window.UtilityOption = utilityOption;
			window.Options = options;

			window._tcs = new TaskCompletionSource<bool>();
			return await window._tcs.Task;
		}

		private void ResizeToContent(TimerState obj)
		{
			// Runs after layout, so worldBound holds the content's real size. Setting minSize and
			// maxSize to the same value fixes the window size, and the rect is recentred on that
			// size.
			maxSize = minSize = _container.worldBound.size;
			position = new Rect((Screen.currentResolution.width * 0.5f) - (maxSize.x * 0.5f), (Screen.currentResolution.height * 0.5f) - (maxSize.y * 0.5f), maxSize.x, maxSize.y);
			ShowUtility();
		}

		private void CreateGUI()
		{
			VisualTreeAsset _visualTree = AssetDatabase.LoadAssetAtPath<VisualTreeAsset>("Packages/com.caffeine/Resources/EditorAssets/Dialog/UI/Documents/Dialog.uxml");
			rootVisualElement.Add(_visualTree.CloneTree());

			_container = rootVisualElement.Q<VisualElement>("container");
			_messageLabel = rootVisualElement.Q<Label>("message");
			_optionsContainer = rootVisualElement.Q<VisualElement>("options");
			_utilityToggle = rootVisualElement.Q<Toggle>("utility-toggle");
			_utilityButton = rootVisualElement.Q<Button>("utility-button");
			rootVisualElement.schedule.Execute(ResizeToContent);
		}

		private void OnDestroy()
		{
			_tcs?.TrySetResult(false);
		}

		public class Option
		{
			public string Name { get; private set; }
			public Action<bool> Action { get; private set; }
			public OptionFlags Flags { get; private set; }

			public Option(string name, Action<bool> action, OptionFlags flags = OptionFlags.None)
			{
				Name = name;
				Action = action;
				Flags = flags;
			}

			[Flags]
			public enum OptionFlags
			{
				None = 0,
				DontCloseWindow = 1 << 0
			}
		}
	}
}
