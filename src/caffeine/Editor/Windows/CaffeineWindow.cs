/*
 * An editor window that builds its UI from a UXML asset once config initialization finishes. It
 * wraps named sub-elements in header, organization and section view objects, and shows one section
 * at a time based on a button state kept in SessionState. It subscribes to node-update,
 * builder-creation, initialization and publish events. A publishing flag set by the publish event
 * blocks data refreshes, view resets and entering play mode. Login, logout and organization
 * switches all end in SetDefaultState or UpdateState, which decide which view is visible.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Caffeine.Auth.Tools;
using Caffeine.Auth.Models;
using Caffeine.Editor.Utilities;
using Caffeine.Editor.Analytics;
using Caffeine.Runtime.Core.Config;
using UnityEditor;
using UnityEditor.PackageManager;
using UnityEngine.UIElements;

namespace Caffeine.Editor.Windows
{
    public class CaffeineWindow : EditorWindow
    {
        /// <summary>
        /// Assigned in CreateGUINow, so it points at whichever window most recently built its GUI
        /// and stays null until then.
        /// </summary>
        private static CaffeineWindow _instance;
        public static CaffeineWindow Instance
        {
            get => _instance;
            private set => _instance = value;
        }
        
        private VisualElement     _root;
        private CaffeineHeader    _header;
        private OrganizationSelections _organizationSelections;
        private List<IView>       _views;

        private UserView              _userView;
        private LoginView             _loginView;
        private CoursesView           _coursesView;
        private TemplatesView         _templatesView;
        private PublishView           _publishView;
        /// <summary>
        /// Set by PublishInProgress and cleared by KillExistingPublishes. While true,
        /// RefreshDataEvent and NodesUpdated do nothing and entering play mode is cancelled.
        /// </summary>
        public bool _isPublishing = false;

        private bool SignedIn => Session.Active;
        /// <summary>
        /// Captured during the class's static initialization, so IsMainThread compares against
        /// whichever thread first touches this type.
        /// </summary>
        private static readonly int UnityMainThreadId = Thread.CurrentThread.ManagedThreadId;
        
        private void MonitorPlayModeState()
        {
            // Removing before adding keeps the handler registered once even when CreateGUINow runs
            // again for the same window.
            EditorApplication.playModeStateChanged -= PlayModeStateChanged;
            EditorApplication.playModeStateChanged += PlayModeStateChanged;
        }

        /// <summary>
        /// Entering play mode during a publish is turned back by showing a dialog and setting
        /// isPlaying to false as edit mode is being exited.
        /// </summary>
        private void PlayModeStateChanged(PlayModeStateChange state)
        {
            if (state == PlayModeStateChange.ExitingEditMode)
            {
                if (this._isPublishing)
                {
                    EditorUtility.DisplayDialog("Play", "Please wait for the active publish to finish.", "Ok");
                    EditorApplication.isPlaying = false;
                }
            }
        }
        
        private static bool IsMainThread() => Thread.CurrentThread.ManagedThreadId == UnityMainThreadId;
        
        /// <summary>
        /// Selects the visible section in UpdateState: 1 is user or login, 2 courses, 3 templates,
        /// 4 publish. SessionState is only touched on the main thread. Off it, the getter returns
        /// the last cached value and the setter discards the value entirely.
        /// </summary>
        private int _buttonState;
        public int ButtonState
        {
            get
            {
                if (IsMainThread())
                {
                    _buttonState = SessionState.GetInt("BUTTON_STATE", 1);
                }
                return _buttonState;
            }
            set
            {
                if (IsMainThread())
                {
                    SessionState.SetInt("BUTTON_STATE", value);
                    _buttonState = value;
                }
            }
        }

        [MenuItem("Caffeine/Windows/Caffeine Window")]
        public static void ShowExample()
        {
            var wnd = GetWindow<CaffeineWindow>("Caffeine");
            wnd.Show();
        }

        /// <summary>
        /// If config is not ready yet, building is deferred to its completion event, and the
        /// handler is unsubscribed first so it is not registered twice.
        /// </summary>
        public void CreateGUI()
        {
            if (Config.IsInitialized)
            {
                CreateGUINow();
            }
            else
            {
                Config.OnInitializeFinished -= CreateGUINow;
                Config.OnInitializeFinished += CreateGUINow;
            }
        }

        private void CreateGUINow()
        {
            Instance = this;
            _root = rootVisualElement;
            _views = new List<IView>();

            MonitorPlayModeState();
            
            // Each subscription uses the same remove-then-add pattern so rebuilding the GUI does
            // not stack duplicate handlers.
            NodesUpdater.NodesUpdated -= NodesUpdated;
            NodesUpdater.NodesUpdated += NodesUpdated;

            NodesUpdater.NodeUpdateRequst -= RefreshDataEvent;
            NodesUpdater.NodeUpdateRequst += RefreshDataEvent;

            BuilderProjectManager.BuilderCreationInProgress -= BuilderCreationEvent;
            BuilderProjectManager.BuilderCreationInProgress += BuilderCreationEvent;
            
            BuilderProjectManager.InitializationFinished -= InitializationStateChange;
            BuilderProjectManager.InitializationFinished += InitializationStateChange;
            
            var visualTree = (VisualTreeAsset) AssetDatabase.LoadAssetAtPath("Packages/com.caffeine/Editor/Windows/CaffeineWindow/CaffeineWindow.uxml", typeof(VisualTreeAsset));
            VisualElement caffeineWindow = visualTree.Instantiate();
            _root.Add(caffeineWindow);

            // Each section is looked up by element name. A missing element leaves its field null
            // and keeps it out of _views, so later calls use null checks or skip it.
            var headerElement = _root.Q<VisualElement>("CaffeineHeader");
            if (headerElement != null)
            {
                _header = new CaffeineHeader(headerElement, this);
            }

            var organizationSelectionsElement = _root.Q<VisualElement>("OrganizationSelections");
            if (organizationSelectionsElement != null)
            {
                _organizationSelections = new OrganizationSelections(organizationSelectionsElement, this);
            }

            var userElement = _root.Q<VisualElement>("UserView");
            if (userElement != null)
            {
                _userView = new UserView(userElement, this);
                _views.Add(_userView);
            }

            var loginElement = _root.Q<VisualElement>("LoginView");
            if (loginElement != null)
            {
                _loginView = new LoginView(loginElement, this);
                _views.Add(_loginView);
            }

            var coursesView = _root.Q<VisualElement>("CoursesView");
            if (coursesView != null)
            {
                _coursesView = new CoursesView(coursesView);
                _views.Add(_coursesView);
            }

            var templatesView = _root.Q<VisualElement>("TemplatesView");
            if (templatesView != null)
            {
                _templatesView = new TemplatesView(templatesView, this);
                _views.Add(_templatesView);
            }

            var publishView = _root.Q<VisualElement>("PublishView");
            if (publishView != null)
            {
                _publishView = new PublishView(publishView, this);
                _views.Add(_publishView);
                
                // The publish-progress event is only wired when the publish view has a node to
                // publish.
                if (_publishView._publishNode != null)
                {
                    PublishNode.PublishInProgress -= PublishInProgress;
                    PublishNode.PublishInProgress += PublishInProgress;
                }
            }
            
            // Runs once every view exists, so the first visibility pass covers all of them.
            SetDefaultState();
        }

        /// <summary>
        /// Data is refreshed only for an active session. Before CreateGUINow has run, the
        /// visibility changes that follow a refresh find _views null and return early.
        /// </summary>
        private void OnEnable()
        {
            if (Session.Active)
            {
                RefreshDataEvent();
            }
            
            Repaint();
        }

        /// <summary>
        /// A menu press stores the index in SessionState and switches sections without resetting
        /// the course or template views.
        /// </summary>
        public void MenuButtonPressed(int buttonIndex)
        {
            ButtonState = buttonIndex;
            UpdateState(false);
        }

        /// <summary>
        /// withReset clears the courses or templates view before it is shown, for example
        /// ButtonState 3 with withReset true resets templates and then hides every other view.
        /// Values outside 1 to 4 leave visibility unchanged.
        /// </summary>
        private void UpdateState(bool withReset)
        {
            switch (ButtonState)
            {
                case 1:
                    if (Session.Active)
                    {
                        HideAllButThisView(_userView);
                    }
                    else
                    {
                        HideAllButThisView(_loginView);
                    }
                    break;
                case 2:
                    if (withReset)
                    {
                        _coursesView?.Reset();
                    }
                    HideAllButThisView(_coursesView);
                    break;
                case 3:
                    if (withReset)
                    {
                        _templatesView?.Reset();
                    }
                    HideAllButThisView(_templatesView);
                    break;
                case 4:
                    HideAllButThisView(_publishView);
                    break;
            }
        }

        /// <summary>
        /// After nodes update, the current section is redisplayed with a reset, unless a publish is
        /// running.
        /// </summary>
        private void NodesUpdated()
        {
            if (Session.Active)
            {
                if (this._isPublishing == false)
                {
                    UpdateState(true);
                }
            }
        }
        
        /// <summary>
        /// Local state is cleared first: the logged-out flag, node data, cache and textures. Only
        /// then does the session log out, so SetDefaultState afterwards sees an inactive session
        /// and shows the login view.
        /// </summary>
        public async Task Logout()
        {
            SessionState.SetBool("AlreadyLoggedOut", true);
            NodesUpdater.LoggedOut();
            Cache.LoggedOut();
            
            TextureUtility.Destroy();
            
            await Session.LogoutAsync();
            SetDefaultState();
        }

        public void LoggedIn()
        {
            SessionState.SetBool("AlreadyLoggedOut", false);
            SetDefaultState();
        }

        /// <summary>
        /// Both branches call into _userView or _loginView directly, so the matching element must
        /// have been found in the UXML.
        /// </summary>
        public void SetDefaultState()
        {
            if (Session.Active)
            {
                SetAuthenticatedState();
                _userView.SetupUserPage();
                UpdateState(false);
            }
            else
            {
                SetNotAuthenticatedState();
                HideAllButThisView(_loginView);
                _loginView.SetupLogin();
            }
        }

        /// <summary>
        /// Passing null hides every view. Null entries in _views are skipped.
        /// </summary>
        private void HideAllButThisView(IView view)
        {
            if (_views == null)
                return;
            
            foreach (var sectionView in _views.Where(v => v != null))
            {
                if (sectionView == view)
                {
                    sectionView.Show();
                }
                else
                {
                    sectionView.Hide();
                }
            }
        }

        /// <summary>
        /// Restores header and organization visibility for the current sign-in state, then
        /// redisplays the current section without a reset.
        /// </summary>
        private void Reset()
        {
            if (SignedIn)
            {
                SetAuthenticatedState();
            }
            else
            {
                SetNotAuthenticatedState();
            }
            UpdateState(false);
        }

        private void SetAuthenticatedState()
        {
            _organizationSelections?.Show();
            _header?.Show();
            
            // Organization setup is deferred to after the current editor update through delayCall
            // rather than run inline.
            EditorApplication.delayCall += () =>
            {
                _organizationSelections?.SetupOrganizations();
            };
        }
        
        private void SetNotAuthenticatedState()
        {
            _organizationSelections?.Hide();
            _organizationSelections?.Reset();
            _header?.Hide();
        }
        
        /// <summary>
        /// Asks for a forced node update only when signed in and not publishing. It also serves as
        /// the handler for NodesUpdater's update-request event.
        /// </summary>
        public void RefreshDataEvent()
        {
            if (this._isPublishing == false)
            {
                if (Session.Active)
                {
                    NodesUpdater.Update(true);
                }
            }
        }
        
        public async void OrganizationWasSelected(Organization selectedOrganization)
        {
            if (!Session.Active)
                return;
            
            // The progress bar is cleared whether or not the switch succeeds; an exception from
            // either await is logged.
            EditorUtility.DisplayProgressBar("Organizations", "Switching organization...", 0.25f);
            try
            {
                await Session.ChangeOrganizationAsync(selectedOrganization).ConfigureAwait(true);

                await NodesUpdater.OrgSwitched().ConfigureAwait(true);
                TextureUtility.Destroy();

                // UpdateState(true) runs after the organization switch and node reload, so the
                // courses and templates views are reset for the new organization.
                EditorUtility.ClearProgressBar();
                UpdateState(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            finally
            {
                EditorUtility.ClearProgressBar();
            }
        }

        /// <summary>
        /// Besides setting the flag, this disables the organization and header controls for the
        /// length of the publish and re-enables them afterwards.
        /// </summary>
        public void PublishInProgress(bool isPublishing)
        {
            this._isPublishing = isPublishing;
            if (this._isPublishing == true)
            {
                _organizationSelections?.DisableControls();
                _header?.DisableControls();
            }
            else
            {
                _organizationSelections?.EnableControls();
                _header?.EnableControls();
            }
        }
        
        /// <summary>
        /// Does nothing without a publish view. It reads the cached _buttonState field rather than
        /// the property, so SessionState is not queried here. When creation ends on section 4 with
        /// a node present, the publish view is shown again.
        /// </summary>
        public void BuilderCreationEvent(bool isBuilderCreation)
        {
            if (_publishView == null)
                return;

            if (isBuilderCreation == true)
            {
                _organizationSelections.DisableControls();
                _publishView.DisableControls();
            }
            else
            {
                _organizationSelections.EnableControls();
                _publishView.EnableControls();

                if (this._buttonState == 4 && _publishView._publishNode != null)
                {
                    this._publishView.Show();
                }
            }
        }
        
        /// <summary>
        /// Clears the flag and the publish view's selected node directly, without calling
        /// PublishInProgress, so control enabled state is not changed here.
        /// </summary>
        public void KillExistingPublishes()
        {
            this._isPublishing = false;
            this._publishView?.SetSelectedNodeNull();
        }

        /// <summary>
        /// Publish controls are toggled with builder initialization only while the publish section
        /// (4) is the selected one.
        /// </summary>
        private void InitializationStateChange(bool finished)
        {
            if (this.ButtonState == 4)
            {
                if (finished == false)
                {
                    this._publishView?.DisableControls();
                }
                else
                {
                    this._publishView?.EnableControls();
                }
            }
        }
    }
}
