/*
 * Drives a multi-step editor sign-in panel. The user first enters an email, and the view then
 * branches to provider (SSO) sign-in, password sign-in, or account registration followed by PIN
 * validation. The constructor looks up UI elements by name and skips any it cannot find. The
 * current step is held in _step: assigning the Step property re-shows the matching fields through
 * ConfigureCurrentState, and SetStepWithHistory pushes the step being left onto a stack that the
 * Back button pops. The Next button and the Return key both go to OnEnterPressed, which validates
 * the visible input and starts the Session call for the current step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caffeine.Auth.Models;
using Caffeine.Auth.Tools;
using Caffeine.Runtime.Core.Config;
using Caffeine.Services.Auth.Requests;
using Caffeine.Editor.Utilities;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Editor.Windows
{
    public class LoginView : IView
    {

        /// <summary>
        /// NONE is the email-entry step and the root of the history. Each other value selects a
        /// layout in ConfigureCurrentState and an Enter action in OnEnterPressed.
        /// </summary>
        public enum AuthenticationStep {NONE, REGISTER, SSO, PASSWORD, VALIDATE}
        private CaffeineWindow _window;
        private VisualElement _root;

        private VisualElement _signInView;
        private VisualElement _registrationView;
        private AuthenticationStep _step;

        /// <summary>
        /// Holds the steps that were left, most recent on top. SetupLogin replaces it, entering
        /// NONE clears it, and Back pops it.
        /// </summary>
        private Stack<AuthenticationStep> _stepHistory;

        /// <summary>
        /// Reads the session state directly, so it always reflects the current Session rather than
        /// anything this view stores.
        /// </summary>
        bool IsAuthenticated => Session.Active;

        /// <summary>
        /// Text shown in the instructions label. The first is for normal sign-in; the second is for
        /// PIN entry after registration.
        /// </summary>
        private const string _continueWithEmail = "Continue with Email";
        private const string _continueWithPin = "Continue with Email Verification";
        private VisualElement _telrafenLogo;

        // MAIN LOGIN PANEL
        private List<TextField> _fields;
        
        private TextField _userEmail;
        private TextField _userFirstName;
        private TextField _userLastName;
        private TextField _userOrganization;
        private TextField _userPassword;
        private TextField _userPIN;

        // REGISTRATION PANEL
        private TextField _rEmail;
        private TextField _rFirstName;
        private TextField _rLastName;
        private TextField _rOrganization;
        private TextField _rPassword;
        private Label _signInInstructions;
        /// <summary>
        /// Global providers are fetched without a domain in SetupLogin. Private providers are
        /// fetched for the email's domain in Next and replaced on every Next call.
        /// </summary>
        private List<Provider> globalSSOProviders = new List<Provider>();
        private List<Provider> privateSSOProviders = new List<Provider>();

        private ProgressBar _rPasswordStrength;
        
        /// <summary>
        /// Passed as the success, cancel and error callback URLs of the provider request in
        /// SignInWithSSO.
        /// </summary>
        private string successCallback = $"telrafen://auth";
        private string cancelCallback = $"telrafen://auth?cancelled";
        private string errorCallback = $"telrafen://auth?error";

        /// <summary>
        /// Fill colours for the password strength bar, indexed by passwordStrength levels 0 to 4 in
        /// GetPasswordStrengthColor.
        /// </summary>
        private Color defaultColor = new Color(229f / 255f, 83f / 255f, 83f / 255f);
        private Color weakColor = new Color(255f / 255f, 152f / 255f, 0f);
        private Color mediumColor = new Color(1f, 235f / 255f, 59f / 255f);
        private Color strongColor = new Color(139f / 255f, 195f / 255f, 74f / 255f);
        private Color veryStrongColor = new Color(76f / 255f, 175f / 255f, 80f / 255f);

        private Button _rBackButton;

        /// <summary>
        /// Counts the character classes in the registration password, from 0 to 4. ValidatePassword
        /// sets it, and the strength colour and text read it.
        /// </summary>
        private int passwordStrength = 0;

        //MAIN BUTTONS
        Button _nextButton;
        Button _backButton;

        //REGISTRATION BUTTONS
        Button _rRegisterButton;

        // OTHER
        private Button _forgotPasswordButton;
        private Button _pinFromAnotherDeviceButton;
        
        /// <summary>
        /// Every element is looked up by name under the given root, and a missing element leaves
        /// its field null. Button and value-changed handlers are attached here once, so building a
        /// second LoginView on the same root would attach them again.
        /// </summary>
        public LoginView(VisualElement element, CaffeineWindow window)
        {
            _window = window;
            _root = element;
            _fields = new List<TextField>();
            
            var sie = _root.Q<VisualElement>("SignInView");
            if (sie != null)
            {
                _signInView = sie;
            }
            
            var re = _root.Q<VisualElement>("RegistrationView");
            if (re != null)
            {
                _registrationView = re;
            }

            // Hidden at first by SetupLogin, and shown only on the PASSWORD step.
            var fp = _root.Q<Button>("ForgotPassword");
            if (fp != null)
            {
                _forgotPasswordButton = fp;
                _forgotPasswordButton.clicked += ForgotPassword;
            }

            var bk = _root.Q<Button>("LBackButton");
            if (bk != null)
            {
                _backButton = bk;
                _backButton.clicked += Back;
            }
            
            // The main-panel text fields are added to _fields in lookup order. DisableAllBut walks
            // that list to hide every field except one, so a field not added here stays visible in
            // the NONE step.
            var ue = _root.Q<TextField>("UserEmail");
            if (ue != null)
            {
                _userEmail = ue;
                _fields.Add(_userEmail);
            }
            
            var il = _root.Q<Label>("Instructions");
            if (il != null)
            {
                _signInInstructions = il;
            }

            var up = _root.Q<TextField>("UserPassword");
            if (up != null)
            {
                _userPassword = up;
                _fields.Add(_userPassword);
            }
            
            var fn = _root.Q<TextField>("FirstName");
            if (fn != null)
            {
                _userFirstName = fn;
                _fields.Add(_userFirstName);
            }
            
            var ln = _root.Q<TextField>("LastName");
            if (ln != null)
            {
                _userLastName = ln;
                _fields.Add(_userLastName);
            }
            
            var org = _root.Q<TextField>("Organization");
            if (org != null)
            {
                _userOrganization = org;
                _fields.Add(_userOrganization);
            }
            
            var pin = _root.Q<TextField>("PIN");
            if (pin != null)
            {
                _userPIN = pin;
                _fields.Add(_userPIN);
            }
            
            // Opens a modal and passes this view, which exposes SignedInThroughAnotherDevice for
            // reporting the outcome.
            var anoDevButton = _root.Q<Button>("LoginFromAnotherDeviceButton");
            if (anoDevButton != null)
            {
                _pinFromAnotherDeviceButton = anoDevButton;
                _pinFromAnotherDeviceButton.clicked += () =>
                {
                    LoginFromAnotherDeviceModal.ShowWindow(this);
                };
            }

            #region REGISTRATION PROCESS
            // The registration-panel fields are kept apart from _fields, so DisableAllBut never
            // touches them. Their panel is shown or hidden as a whole.
            var re1 = _root.Q<TextField>("rEmail");
            var rf = _root.Q<TextField>("rFirstName");
            var rl = _root.Q<TextField>("rLastName");
            var ro = _root.Q<TextField>("rOrganization");
            var rp = _root.Q<TextField>("rPassword");
            var rps = _root.Q<ProgressBar>("PasswordStrength");
            var rBackButton = _root.Q<Button>("BackButton");
            var rrg = _root.Q<Button>("RegisterButton");
            
            if (re1 != null)
            {
                _rEmail = re1;
            }
            
            // First name, last name and password re-run ValidateRegister on every edit to enable
            // or disable the Register button. Email and organization get no callback: email is
            // copied in and disabled, and organization is optional.
            if (rf != null)
            {
                _rFirstName = rf;
                _rFirstName.RegisterValueChangedCallback(RegistrationFormFieldChanged);
            }

            if (rl != null)
            {
                _rLastName = rl;
                _rLastName.RegisterValueChangedCallback(RegistrationFormFieldChanged);
            }
            
            if (ro != null)
            {
                _rOrganization = ro;
            }

            if (rp != null)
            {
                _rPassword = rp;
                _rPassword.RegisterValueChangedCallback(RegistrationFormFieldChanged);
                // A second handler on the same field updates the strength bar independently of the
                // button check.
                _rPassword.RegisterValueChangedCallback(CheckPasswordStrength);
            }
            
            
            if (rps != null)
            {
                _rPasswordStrength = rps;
                // Finds the progress bar's built-in title label by its Unity USS class name and
                // restyles it so the strength text is readable on the coloured fill.
                var t = rps.Q<Label>(className: "unity-progress-bar__title");
                
                if (t != null)
                {
                    t.style.color = new StyleColor(Color.black);
                    t.style.fontSize = new StyleLength(8);
                }
            }
            
            if (rBackButton != null)
            {
                _rBackButton = rBackButton;
                _rBackButton.clicked += BackFromRegistration;
            }

            if (rrg != null)
            {
                _rRegisterButton = rrg;
                // The async lambda lets the click wait for Register. Register itself reports
                // failure through dialogs rather than return values.
                _rRegisterButton.clicked += async () => await Register();
            }
            #endregion
            
            var c = _root.Q<VisualElement>("Logo");
            if (c != null)
            {
                _telrafenLogo = c;
            }
            
            var ext = _root.Q<Button>("Next");
            if (ext != null)
            {
                _nextButton = ext;
                // Clicking Next runs the same per-step dispatch as pressing Return.
                _nextButton.clicked += OnEnterPressed;
            }
            
            // Chooses the logo tint by editor skin: one tint for the dark (Pro) skin and one for
            // the light skin.
            if (EditorGUIUtility.isProSkin)
            {
                if (_telrafenLogo != null)
                {
                    _telrafenLogo.style.unityBackgroundImageTintColor = new StyleColor(new Color(0.8235294f, 0.8235294f, 0.8235294f));
                }
            }
            else
            {
                if (_telrafenLogo != null)
                {
                    _telrafenLogo.style.unityBackgroundImageTintColor = new StyleColor(new Color(0.0392157f, 0.0392157f, 0.0392157f));
                }
            }
        }

        public void ToggleFoldoutState()
        {
            
        }
        
        /// <summary>
        /// The setter always re-runs ConfigureCurrentState, even when the value does not change.
        /// Assigning the same step therefore re-applies its layout.
        /// </summary>
        private AuthenticationStep Step
        {
            get => _step;
            set
            {
                _step = value;
                ConfigureCurrentState();
            }
        }
        
        /// <summary>
        /// Maps the current step to a title string. Any value outside the enum gives an empty
        /// string.
        /// </summary>
        private string Instructions
        {
            get
            {
                switch (_step)
                {
                    case AuthenticationStep.NONE: return "Sign In";
                    case AuthenticationStep.REGISTER: return "Register";
                    case AuthenticationStep.SSO: return "Sign In with Provider";
                    case AuthenticationStep.PASSWORD: return "Sign In with Password";
                    case AuthenticationStep.VALIDATE: return "Validate Password";   
                    default: return "";
                }
            }
        }

        /// <summary>
        /// True only on the email step with at least one global provider. The null-conditional
        /// makes a null list count as false.
        /// </summary>
        bool showGlobalSSO => _step is AuthenticationStep.NONE && globalSSOProviders?.Count > 0;
        
        /// <summary>
        /// Requires more than one private provider, because Next signs in directly when exactly one
        /// is found.
        /// </summary>
        bool showPrivateSSO => _step is AuthenticationStep.SSO && privateSSOProviders?.Count > 1;

        /// <summary>
        /// Resets the panel to email entry: it clears the inputs, shows the sign-in view and
        /// replaces the history. Step is set before the provider fetch is awaited so the email
        /// layout appears at once. The final SetStepWithHistory(Step) passes NONE, which clears
        /// history, reapplies the layout and focuses the email field.
        /// </summary>
        public async Task SetupLogin()
        {
            if (_userEmail != null)
            {
                _userEmail.value = "";
            }

            if (_userPassword != null)
            {
                _userPassword.value = "";
            }
            
            if (_userPIN != null)
            {
                _userPIN.value = "";
            }

            if (_forgotPasswordButton != null)
            {
                _forgotPasswordButton.style.display = DisplayStyle.None;
            }

            if (_signInView != null)
            {
                _signInView.style.display = DisplayStyle.Flex;
            }

            if (_registrationView != null)
            {
                _registrationView.style.display = DisplayStyle.None;
            }

            if (_signInInstructions != null)
            {
                _signInInstructions.text = _continueWithEmail;
            }
            
            Step = AuthenticationStep.NONE;
            _stepHistory = new Stack<AuthenticationStep>();

            globalSSOProviders = await Session.ListProvidersAsync();
            SetStepWithHistory(Step);
        }

        /// <summary>
        /// Swaps to the registration panel. It copies the sign-in email into a disabled
        /// registration email field and clears the other registration inputs. The Register button
        /// starts disabled until the field callbacks see a valid form.
        /// </summary>
        private void SetupRegistration()
        {
            if (_signInView != null)
            {
                _signInView.style.display = DisplayStyle.None;
            }

            if (_backButton != null)
            {
                _backButton.style.display = DisplayStyle.None;
            }
            
            if (_registrationView != null)
            {
                _registrationView.style.display = DisplayStyle.Flex;

                if (_rEmail != null)
                {
                    _rEmail.value = _userEmail.value;
                    _rEmail.SetEnabled(false);
                }

                if (_rFirstName != null)
                {
                    _rFirstName.value = "";
                }
                
                if (_rLastName != null)
                {
                    _rLastName.value = "";
                }

                if (_rOrganization != null)
                {
                    _rOrganization.value = "";
                }

                if (_rPassword != null)
                {
                    _rPassword.value = "";
                }
                
                _rRegisterButton?.SetEnabled(false);
            }
        }

        /// <summary>
        /// Returns to the sign-in panel after a registration, showing the PIN field in place of the
        /// password field. Email keeps the value the user typed before registering, so Validate
        /// sends that address with the PIN.
        /// </summary>
        private void SetupValidationFromRegistration()
        {
            if (_registrationView != null)
            {
                _registrationView.style.display = DisplayStyle.None;
            }

            if (_signInView != null)
            {
                _signInView.style.display = DisplayStyle.Flex;
            }

            if (_userPassword != null)
            {
                _userPassword.style.display = DisplayStyle.None;
            }

            if (_userPIN != null)
            {
                _userPIN.style.display = DisplayStyle.Flex;
            }
            
            if (_signInInstructions != null)
            {
                _signInInstructions.text = _continueWithPin;
            }
        }

        /// <summary>
        /// Applies the visibility rules for _step. NONE shows only the email field. PASSWORD hides
        /// the PIN field and adds the password field, Back and Forgot Password, while the email
        /// field stays visible. SSO only shows Back.
        /// </summary>
        private void ConfigureCurrentState()
        {
            switch (_step)
            {
                case AuthenticationStep.NONE:
                    DisableAllBut(_userEmail);
                    break;
                case AuthenticationStep.PASSWORD:
                    _userPIN.style.display = DisplayStyle.None;
                    if (_signInInstructions != null)
                    {
                        _signInInstructions.text = _continueWithEmail;
                    }
                    
                    if (_forgotPasswordButton != null)
                    {
                        _forgotPasswordButton.style.display = DisplayStyle.Flex;
                    }

                    if (_backButton != null)
                    {
                        _backButton.style.display = DisplayStyle.Flex;
                    }
                    EnableField(_userPassword);
                    break;
                case AuthenticationStep.REGISTER:
                    // SetupRegistration hides the main Back button along with the sign-in view, so
                    // it is shown again after that call.
                    SetupRegistration();
                    if (_backButton != null)
                    {
                        _backButton.style.display = DisplayStyle.Flex;
                    }
                    break;
                case AuthenticationStep.VALIDATE:
                    SetupValidationFromRegistration();
                    break;
                case AuthenticationStep.SSO:
                    if (_backButton != null)
                    {
                        _backButton.style.display = DisplayStyle.Flex;
                    }
                    break;
                
            }
        }

        /// <summary>
        /// Shows the given field and hides every other entry in _fields. It also hides Forgot
        /// Password and Back, which only later steps show.
        /// </summary>
        private void DisableAllBut(TextField field)
        {
            foreach (var tf in _fields)
            {
                if (tf != null)
                {
                    tf.style.display = (tf == field) ? DisplayStyle.Flex : DisplayStyle.None;
                }
            }

            _forgotPasswordButton.style.display = DisplayStyle.None;
            _backButton.style.display = DisplayStyle.None;
        }
        
        private void EnableField(TextField field)
        {
            if (field != null)
            {
                field.style.display = DisplayStyle.Flex;
            }
        }

        /// <summary>
        /// Returns to the previous step through SetStep rather than SetStepWithHistory, so going
        /// back does not push again. For example, NONE then PASSWORD leaves [NONE] on the stack,
        /// and Back pops it and shows email entry. With an empty stack nothing happens.
        /// </summary>
        private void Back()
        {
            if (_stepHistory.Count > 0)
            {
                SetStep(_stepHistory.Pop());
            }
        }

        /// <summary>
        /// Abandons registration with a full SetupLogin reset, which also clears the history and
        /// fetches the global providers again. The task is discarded, so the reset finishes in the
        /// background.
        /// </summary>
        private void BackFromRegistration()
        {
            _ = SetupLogin();
        }
        
        private void RegistrationFormFieldChanged(ChangeEvent<string> value)
        {
            if (_rRegisterButton != null)
            {
                _rRegisterButton.SetEnabled(ValidateRegister());
            }
        }

        /// <summary>
        /// MailAddress parsing extracts the domain after the @. An unparsable address shows a
        /// dialog and stays on the email step. OnEnterPressed only calls this when the email is
        /// non-empty.
        /// </summary>
        private async Task Next()
        {
            string host;
            try
            {
                host = new System.Net.Mail.MailAddress(_userEmail.value).Host;
            }
            catch (FormatException)
            {
                EditorUtility.DisplayDialog("Invalid Email", "Please enter a valid email address.", "OK");
                return;
            }
            
            // Private providers for the domain take priority over password or registration. The
            // account-exists check runs only when the domain has none.
            privateSSOProviders = await Session.ListProvidersAsync(host);
            if (privateSSOProviders.Count > 0)
            {
                SetStepWithHistory(AuthenticationStep.SSO);
                // With a single provider there is nothing to choose, so the browser flow starts
                // straight away on the SSO step.
                if (privateSSOProviders.Count == 1)
                {
                    await SignInWithSSO(privateSSOProviders[0]);
                }
                return;
            }

            var exists = await Session.AccountExistsAsync(_userEmail.value);
            // Known accounts go to password entry and unknown ones to registration. The email step
            // is pushed onto history, so Back returns to it.
            SetStepWithHistory(exists ? AuthenticationStep.PASSWORD : AuthenticationStep.REGISTER);
        }
        
        /// <summary>
        /// Signs in through a provider in the browser. A passive token from Session links the
        /// browser sign-in to this editor session. The request's route is appended to the
        /// configured auth URI and opened in the default browser.
        /// </summary>
        private async Task SignInWithSSO(Provider provider)
        {
            var passiveToken = await Session.InitProviderAsync();
            var providerAuthRequest = new ProviderAuthRequest
            {
                Identifier = provider.Identifier,
                PassiveToken = passiveToken,
                SuccessCallbackURL = successCallback,
                CancelCallbackURL = cancelCallback,
                ErrorCallbackURL = errorCallback,
                Email = _userEmail.value
        };
            var url = Config.URIs.AuthURI + "/api/v1" + providerAuthRequest.Route;
            Application.OpenURL(url);
            
            // The modal dialog pauses here until the user confirms they finished in the browser,
            // and only then is the passive token exchanged for a login.
            if (EditorUtility.DisplayDialog("Continue In Your Browser", "After signing in through your browser, please return to the editor and click OK.","OK"))
            {
                var loginSuccess = await Session.LoginWithPassiveTokenAsync(passiveToken);
                if (!loginSuccess)
                {
                    EditorUtility.DisplayDialog("Login Failed", "Could not login. Please contact a network administrator.", "OK");
                    
                    // A failed exchange resets the whole panel to email entry.
                    await SetupLogin();
                    return;
                }
                await NodesUpdater.LoggedIn();

                _window.LoggedIn();
            }
        }
        
        
        
        /// <summary>
        /// Sends the registration fields to Session. The null-conditionals pass null for any
        /// registration field that was never found.
        /// </summary>
        private async Task Register()
        {
            var success = await Session.CreateAccountAsync(_rEmail?.value, _rFirstName?.value, _rLastName?.value, _rPassword?.value, _rOrganization?.value);

            if (!success)
            {
                EditorUtility.DisplayDialog("Failed to registered account", "Your account was not created. Please contact a network administrator.", "OK");
                // On failure, the view returns to a fresh email step instead of keeping the filled
                // form.
                BackFromRegistration();
                return;
            }

            EditorUtility.DisplayDialog("Registered Account", $"Your account has been registered. Please check your e-mail at {_rEmail?.value}. Use the email verification code provided to continue with sign-in.", "OK");

            // Success moves to PIN validation and pushes REGISTER onto history.
            SetStepWithHistory(AuthenticationStep.VALIDATE);
        }

        /// <summary>
        /// Confirms the account with the emailed PIN. A failed check stays on the VALIDATE step so
        /// the PIN can be re-entered. Success moves to PASSWORD, where SetStep clears the password
        /// field.
        /// </summary>
        private async Task Validate()
        {
            var success = await Session.ValidateAccountAsync(_userEmail?.value, _userPIN?.value);
            if (!success)
            {
                EditorUtility.DisplayDialog("Account Validation Failed", "Your account could not be validated. Are you sure you entered the correct PIN? Please contact a network administrator.", "OK");
                return;
            }

            EditorUtility.DisplayDialog("Account Validated", "Your account has been validated. You may now log in.", "OK");
            SetStepWithHistory(AuthenticationStep.PASSWORD);
        }

        /// <summary>
        /// Click handler wrapper. The returned task is not awaited, so the reset request runs on
        /// after the click returns.
        /// </summary>
        private void ForgotPassword()
        {
            ForgotPasswordAsync();
        }
        
        /// <summary>
        /// Asks Session to reset the password for the current email, then clears the password field
        /// on success so it cannot be resubmitted.
        /// </summary>
        private async Task ForgotPasswordAsync()
        {
            var success = await Session.ForgotPasswordAsync(_userEmail.value);
            if (!success)
            {
                EditorUtility.DisplayDialog("Password Reset Failed", "Your password was not reset. Please contact a network administrator.", "OK");
                return;
            }

            EditorUtility.DisplayDialog("Password Reset", $"Your password has been reset. Please check your email {_userEmail.value} for a link to set your password.", "OK");
            _userPassword.value = string.Empty;
        }

        /// <summary>
        /// On success, notifies NodesUpdater and the window, then clears the credentials. On
        /// failure, the window is refocused and the password field blurred and refocused so typing
        /// resumes there.
        /// </summary>
        private async Task SignInWithPassword()
        {
            var loginSuccess = await Session.LoginWithEmailAsync(_userEmail.value, _userPassword.value);
            if(loginSuccess){
                NodesUpdater.LoggedIn();
                
                _window.LoggedIn();
                
                _userEmail.value = string.Empty;
                _userPassword.value = string.Empty;
            }else{
                EditorUtility.DisplayDialog("Authentication Error", "Invalid Login or Password", "OK");
                

                EditorWindow.FocusWindowIfItsOpen<CaffeineWindow>();
                _userPassword.Blur();
                _userPassword.Focus();
            }
        }

        /// <summary>
        /// Reports the result of a sign-in finished outside this panel. Both branches match
        /// SignInWithPassword's success and failure handling.
        /// </summary>
        public void SignedInThroughAnotherDevice(bool successfully)
        {
            if(successfully){
                NodesUpdater.LoggedIn();
                
                _window.LoggedIn();
                
                _userEmail.value = string.Empty;
                _userPassword.value = string.Empty;
            }else{
                EditorUtility.DisplayDialog("Authentication Error", "Invalid Login or Password", "OK");
                

                EditorWindow.FocusWindowIfItsOpen<CaffeineWindow>();
                _userPassword.Blur();
                _userPassword.Focus();
            }
        }

        /// <summary>
        /// Gates Next from the email step on any non-empty text. The address format is checked
        /// later in Next.
        /// </summary>
        private bool ShouldEnableNextButton()
        {
            return !string.IsNullOrEmpty(_userEmail.value);
        }
        
        /// <summary>
        /// Checks the registration form. Email, first and last name must be non-empty, and
        /// organization is optional. The password needs eight or more characters and no whitespace:
        /// "short1" fails on length and "pass word1" fails on the space.
        /// </summary>
        private bool ValidateRegister()
        {
            return _rEmail.value.Length > 0 &&
                   _rFirstName.value.Length > 0 &&
                   _rLastName.value.Length > 0 &&
                   System.Text.RegularExpressions.Regex.IsMatch(_rPassword.value, @"(.){8,}$") && //at least 8 chars
                   System.Text.RegularExpressions.Regex.IsMatch(_rPassword.value, @"^\S*$"); // no space
        }

        /// <summary>
        /// The PIN must have at least five characters; its content is not checked.
        /// </summary>
        private bool ValidatePIN(){
            return System.Text.RegularExpressions.Regex.IsMatch(_userPIN.value, @"(.){5,}$");//at least 5 chars
        }
        
        /// <summary>
        /// Uses the same length and no-whitespace rules as registration, so obviously invalid
        /// passwords are not sent to Session.
        /// </summary>
        private bool ValidateSignInWithPassword(){
            return System.Text.RegularExpressions.Regex.IsMatch(_userPassword.value, @"(.){8,}$") && //at least 8 chars
            System.Text.RegularExpressions.Regex.IsMatch(_userPassword.value, @"^\S*$");// no spaces
        }

        /// <summary>
        /// Focus for the email and password steps is deferred with EditorApplication.delayCall,
        /// which runs after the current editor update. The field just switched to visible is then
        /// focused after the layout change rather than during it.
        /// </summary>
        private void FocusInputField()
        {
            switch (_step)
            {
                case AuthenticationStep.NONE:
                    EditorApplication.delayCall += () => { _userEmail?.Focus(); };
                    break;
                case AuthenticationStep.PASSWORD:
                    EditorApplication.delayCall += () => { _userPassword?.Focus(); };
                    break;
                case AuthenticationStep.REGISTER:
                    _userFirstName?.Focus();
                    break;
                case AuthenticationStep.VALIDATE:
                    _userPIN?.Focus();
                    break;
            }
        }


        /// <summary>
        /// Only Return triggers the step action. StopPropagation keeps the handled key from
        /// reaching other handlers up the tree.
        /// </summary>
        private void OnKeyUp(KeyUpEvent kEvent)
        {
            if (kEvent.keyCode != KeyCode.Return)
                return;

            OnEnterPressed();
            kEvent.StopPropagation();
        }

        /// <summary>
        /// Runs the current step's action only when its input passes validation; invalid input is
        /// silently ignored. The SSO step has no case, so Enter does nothing there. The returned
        /// tasks are discarded.
        /// </summary>
        private void OnEnterPressed()
        {
            switch (_step)
            {
                case AuthenticationStep.NONE:
                    if (ShouldEnableNextButton())
                    {
                        _ = Next();
                    }

                    break;
                case AuthenticationStep.REGISTER:
                    if (ValidateRegister())
                    {
                        _ = Register();
                    }

                    break;
                case AuthenticationStep.PASSWORD:
                    if (ValidateSignInWithPassword())
                    {
                        _ = SignInWithPassword();
                    }

                    break;
                case AuthenticationStep.VALIDATE:
                    if (ValidatePIN())
                    { 
                        _ = Validate();
                    }

                    break;
            }
        }

        /// <summary>
        /// The chained assignment sets each main-panel field to empty from right to left. Step is
        /// then set to NONE, applying the email layout, and the history is cleared.
        /// </summary>
        private void ResetForm()
        {
            _userEmail.value = _userFirstName.value = _userLastName.value = _userOrganization.value 
                = _userPassword.value = _userPIN.value = string.Empty;

            Step = AuthenticationStep.NONE;
            _stepHistory.Clear();
        }

        /// <summary>
        /// Entering NONE clears the history because email entry is the root. Any other step pushes
        /// the step being left, so REGISTER followed by VALIDATE leaves [..., REGISTER] for Back.
        /// </summary>
        private void SetStepWithHistory(AuthenticationStep step)
        {
            if (step == AuthenticationStep.NONE)
            {
                _stepHistory.Clear();
            }
            else
            {
                _stepHistory.Push(_step);
            }
            
            SetStep(step);
        }
            
        private void SetStep(AuthenticationStep step)
        {
            
            // The Step setter reconfigures visibility before the values below are reset and focus
            // is moved.
            Step = step;
            
            // Clears the PIN when entering VALIDATE and the password when entering PASSWORD, so
            // stale input is never resubmitted. Other steps keep their values.
            _userPIN.value = Step == AuthenticationStep.VALIDATE ? string.Empty : _userPIN.value;
            _userPassword.value = Step == AuthenticationStep.PASSWORD ? string.Empty : _userPassword.value;

            FocusInputField();
        }

        /// <summary>
        /// Recomputes the strength level, then recolours the fill. The fill is reached by walking
        /// the bar's named container to its first child (the background) and that child's first
        /// child (the fill). If any level is missing, the colour is skipped but the title still
        /// updates.
        /// </summary>
        private void CheckPasswordStrength(ChangeEvent<string> value)
        {
            ValidatePassword(value.newValue);
            
            if (_rPasswordStrength == null) return;
            
            var progressBar = _rPasswordStrength.Q("unity-progress-bar");
            var backgroundElement = progressBar?.Children().FirstOrDefault();
            var progressElement = backgroundElement?.Children().FirstOrDefault();

            if (progressElement != null)
            {
                progressElement.style.backgroundColor = new StyleColor(GetPasswordStrengthColor());
            }

            _rPasswordStrength.title = GetPasswordStrengthText();
        }

        /// <summary>
        /// Maps levels 1 to 4 to their colours. Level 0 and any out-of-range value use the default
        /// colour.
        /// </summary>
        public Color GetPasswordStrengthColor()
        {
            switch (passwordStrength)
            {
                case 0 :
                    return defaultColor;
                case 1:
                    return weakColor;
                case 2:
                    return mediumColor;
                case 3:
                    return strongColor;
                case 4:
                    return veryStrongColor;
                default :
                    return defaultColor;
            }
        }

        /// <summary>
        /// Maps levels 1 to 4 to WEAK through VERY STRONG. Level 0 and any out-of-range value give
        /// NONE.
        /// </summary>
        public string GetPasswordStrengthText()
        {
            switch (passwordStrength)
            {
                case 0 :
                    return "NONE";
                case 1 :
                    return "WEAK";
                case 2 :
                    return "MEDIUM";
                case 3 :
                    return "STRONG";
                case 4 :
                    return "VERY STRONG";
                default :
                    return "NONE";
            }
        }

        /// <summary>
        /// Adds one point for each of lowercase, uppercase, digit and any other character. For
        /// example, "Abc12345" scores 3 (STRONG) and "abc def" scores 2, because the space counts
        /// as the other class. A null or empty password scores 0.
        /// </summary>
        public void ValidatePassword(string password)
        {
            if (!string.IsNullOrEmpty(password))
            {
                var hasLowerCase = System.Text.RegularExpressions.Regex.IsMatch(password, @"^.*[a-z]+.*$"); // 1 lowercase
                var hasCapital   = System.Text.RegularExpressions.Regex.IsMatch(password, @"^.*[A-Z]+.*$");
                var hasNumber    = System.Text.RegularExpressions.Regex.IsMatch(password, @"^.*[0-9]+.*$"); // 1 number
                // Matches any character outside ASCII letters and digits, so spaces and accented
                // letters also count here.
                var hasSpecial   = System.Text.RegularExpressions.Regex.IsMatch(password, @"^.*[^a-zA-Z0-9]+.*$");

                passwordStrength = (hasLowerCase ? 1 : 0) + (hasCapital ? 1 : 0) + (hasNumber ? 1 : 0) + (hasSpecial ? 1 : 0);
            }
            else
            {
                passwordStrength = 0;
            }
        }

        /// <summary>
        /// The Return key handler is attached only while the view is visible. Hide detaches it so
        /// Enter does not act on a hidden panel.
        /// </summary>
        public void Show()
        {
            if (_root != null)
            {
                _root.style.display = DisplayStyle.Flex;
                _root.RegisterCallback<KeyUpEvent>(OnKeyUp);
            }
        }

        public void Hide()
        {
            if (_root != null)
            {
                _root.style.display = DisplayStyle.None;
                _root.UnregisterCallback<KeyUpEvent>(OnKeyUp);
            }
        }
    }
}
