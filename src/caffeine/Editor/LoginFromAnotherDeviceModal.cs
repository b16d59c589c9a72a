/*
 * Shows a fixed-size modal editor window with a four-character device code from Session, then
 * polls once a second until that code is confirmed, redeems the returned token and reports the
 * result to the LoginView that opened it. ShowWindow stores the presenting view and opens the
 * window. Unity's OnEnable then loads the UXML layout, caches the four digit labels in static
 * fields and starts UpdateUI without awaiting it. UpdateUI fills the labels and hands off to
 * ConfirmCodeLoop, and the two share the code and the polling flag through static state.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Caffeine.Auth.Models;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Utilities;
using Caffeine.Editor.Windows;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;
using Debug = UnityEngine.Debug;
using TextElement = UnityEngine.UIElements.TextElement;

namespace Caffeine.Editor
{
    public class LoginFromAnotherDeviceModal : EditorWindow
    {
        private static UnityEngine.UIElements.Label _firstInput;
        private static UnityEngine.UIElements.Label _secondInput;
        private static UnityEngine.UIElements.Label _thirdInput;
        private static UnityEngine.UIElements.Label _fourthInput;

        /// <summary>
        /// Polling flag: UpdateUI sets it once a code is shown, and only ConfirmCodeLoop clears it,
        /// after a token comes back.
        /// </summary>
        private static bool _isCheckingCode = false;
        private static string _currentCode = null;
        /// <summary>
        /// Set by ShowWindow before the window is created, so the polling loop can still reach it
        /// when confirmation arrives.
        /// </summary>
        private static Caffeine.Editor.Windows.LoginView _presentingView;

        private static Vector2 _mySize = new Vector2(475, 175);

        public static void ShowWindow(Caffeine.Editor.Windows.LoginView presentingView)
        {
            _presentingView = presentingView;
            LoginFromAnotherDeviceModal window = GetWindow<LoginFromAnotherDeviceModal>();
            Texture2D editorIcon = AssetDatabase.LoadAssetAtPath<Texture2D>("Packages/com.caffeine/Resources/EditorAssets/Textures/right-to-bracket-solid-white.png");
            
            // Centres the window on the display: on a 1920x1080 screen the top-left is
            // ((1920-475)/2, (1080-175)/2) = (722.5, 452.5).
            Vector2 screenResolution = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
            Vector2 position = (screenResolution - _mySize) / 2.0f;
            window.position = new Rect(position.x, position.y, _mySize.x, _mySize.y);
            
            // Equal min and max sizes lock the window at 475x175.
            window.minSize = _mySize;
            window.maxSize = _mySize;
            if (editorIcon != null)
            {
                editorIcon = TextureUtility.AddPaddingToIcon(editorIcon, 5, 5);
            }
            string customTitle = "    Login from another device";
            window.titleContent = new GUIContent(customTitle, editorIcon);
            // Blocks interaction with other editor windows until this window closes.
            window.ShowModalUtility();
        }

        private void OnEnable()
        {
            // Load the UXML file by its path
            VisualTreeAsset visualTree = AssetDatabase.LoadAssetAtPath<VisualTreeAsset>("Packages/com.caffeine/Editor/Windows/CaffeineWindow/Login/LoginFromAnotherDeviceModal.uxml");

            // If the UXML asset is not found, no labels are cached and no code is requested.
            if (visualTree != null)
            {
                // Clone the template
                TemplateContainer visualElementRoot = visualTree.CloneTree();
                
                // Get components for interactions
                Label firstDigit = visualElementRoot.Q<Label>("FirstDigit");
                // Each label is stored only if the query finds it; otherwise the static field
                // keeps whatever it held before.
                if (firstDigit != null) _firstInput = firstDigit;
                
                Label secondDigit = visualElementRoot.Q<Label>("SecondDigit");
                if (secondDigit != null) _secondInput = secondDigit;
                
                Label thirdDigit = visualElementRoot.Q<Label>("ThirdDigit");
                if (thirdDigit != null) _thirdInput = thirdDigit;
                
                Label fourthDigit= visualElementRoot.Q<Label>("FourthDigit");
                if (fourthDigit != null) _fourthInput = fourthDigit;
                
                // Add to window visual tree
                rootVisualElement.Add(visualElementRoot);
                
                // Not awaited, so OnEnable returns at once while the code request runs.
                UpdateUI();
            }
        }

        private async Task UpdateUI()
        {
            DeviceCode codeTask = await Session.CreateCode();
            // A null result or an empty code leaves the labels unchanged and starts no polling.
            if (codeTask != null && !string.IsNullOrEmpty(codeTask.Code))
            {
                char[] digits = codeTask.Code?.ToCharArray() ?? Array.Empty<char>();
                // Needs a code of at least four characters, and only the first four are shown:
                // "A1B2C3" fills the labels with A, 1, B, 2.
                for (int i = 0; i < 4; i++)
                {
                    switch (i)
                    {
                        case 0: _firstInput.text = digits[i].ToString(); break;
                        case 1: _secondInput.text = digits[i].ToString(); break;
                        case 2: _thirdInput.text = digits[i].ToString(); break;
                        case 3: _fourthInput.text = digits[i].ToString(); break;
                    }
                }
                
                _currentCode = codeTask.Code;
                _isCheckingCode = true;
                    
                // Started without awaiting, so UpdateUI finishes while polling continues on its
                // own.
                ConfirmCodeLoop();
            }
        }

        private async Task ConfirmCodeLoop()
        {
            while (_isCheckingCode)
            {
                // The delay comes before each check, so the first confirmation request goes out
                // one second after the code appears.
                await Task.Delay(TimeSpan.FromSeconds(1));
                
                PassiveToken confirmPINTask = await Session.ConfirmCode(_currentCode);
                // A null result or an empty token means the code is not yet confirmed, and the
                // loop tries again.
                if (!string.IsNullOrEmpty(confirmPINTask?.Token))
                {
                    bool redeemTask = await Session.RedeemToken(confirmPINTask);
                    // Clearing the flag ends the loop after this pass, so Close runs only once.
                    _isCheckingCode = false;
                    
                    _presentingView.SignedInThroughAnotherDevice(redeemTask);
                    Close();
                }
            }
        }
    }
}
