/*
 * Supplies lazily built, cached GUIStyle, GUIContent and Texture objects for editor drawing. Each
 * property builds its object on first access, stores it in a static field, and returns that
 * instance while it stays non-null. Textures load from package paths through TextureUtility at
 * fixed sizes. The icon contents read those texture properties, so reading a content can load its
 * texture first. The texture checks use Unity's null comparison, so a texture the editor has
 * destroyed counts as missing and is loaded again.
 */
using Caffeine.Editor.Utilities;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.UI.Styles
{
    public static class GSHelper
    {
        private static GUIStyle _buttonStyleSelect;
        /// <summary>
        /// Centred text over a plain white texture, which takes on whatever GUI.backgroundColor is
        /// set when the style is drawn.
        /// </summary>
        public static GUIStyle ButtonStyleSelect
        {
            get
            {
                if (_buttonStyleSelect == null)
                {
                    _buttonStyleSelect = new GUIStyle
                    {
                        alignment = TextAnchor.MiddleCenter,
                        normal = new GUIStyleState { background = Texture2D.whiteTexture } 
                    };
                }
                return _buttonStyleSelect;
            }
        }
        
        private static GUIStyle _popupStyleWithPadding;
        public static GUIStyle PopupStyleWithPadding
        {
            get
            {
                if (_popupStyleWithPadding == null)
                {
                    // Reads Unity's internal static popup style through reflection. If the field
                    // is not found, the ?. operator yields null.
                    GUIStyle popupStyle = typeof(GUI)
                        .GetField("s_PopupStyle", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)?
                        .GetValue(null) as GUIStyle;
                    
                    // Copies the popup style and adds 40 pixels of padding on the left and right,
                    // leaving Unity's own style object unchanged.
                    _popupStyleWithPadding = new GUIStyle(popupStyle)
                    {
                        padding = new RectOffset(40, 40, 0, 0)
                    };
                }
                return _popupStyleWithPadding;
            }
        }

        private static GUIStyle _messageStyle;
        /// <summary>
        /// Bold white text, top-centred and word-wrapped, with 15 pixels of padding on each side.
        /// </summary>
        public static GUIStyle MessageStyle
        {
            get
            {
                if (_messageStyle == null)
                {
                    // Initialize the message style if it's not already cached
                    _messageStyle = new GUIStyle
                    {
                        padding = new RectOffset(15, 15, 0, 0),
                        alignment = TextAnchor.UpperCenter,
                        wordWrap = true,
                        normal = { textColor = Color.white },
                        fontStyle = FontStyle.Bold
                    };
                }

                return _messageStyle;
            }
        }

        private static GUIStyle _titleStyle;
        /// <summary>
        /// Same look as MessageStyle, but without the side padding.
        /// </summary>
        public static GUIStyle TitleStyle
        {
            get
            {
                if (_titleStyle == null)
                {
                    _titleStyle = new GUIStyle
                    {
                        alignment = TextAnchor.UpperCenter,
                        wordWrap = true,
                        normal = { textColor = Color.white },
                        fontStyle = FontStyle.Bold
                    };
                }

                return _titleStyle;
            }
        }
        
        private static GUIStyle _buttonStyle;
        /// <summary>
        /// A style with no background texture, so only the button's content is drawn.
        /// </summary>
        public static GUIStyle ButtonStyle
        {
            get
            {
                if (_buttonStyle == null)
                {
                    _buttonStyle = new GUIStyle
                    {
                        normal = new GUIStyleState { background = null } // Set the background to null
                    };
                }

                return _buttonStyle;
            }
        }
        
        private static GUIContent _updateToolTip;
        public static GUIContent UpdateToolTip
        {
            get
            {
                // Rebuilt when the image is null, not only when the content is null. A content
                // made before its texture loaded, or after the texture was destroyed, therefore
                // picks up a fresh texture. The empty text leaves only the icon, with the tooltip
                // shown on hover.
                if (_updateToolTip?.image == null)
                {
                    _updateToolTip = new GUIContent { text = "", tooltip = "Scene Update Available", image = UpdateAvailableTexture };
                }

                return _updateToolTip;
            }
        }
        
        private static GUIContent _installedToolTip;
        public static GUIContent InstalledToolTip
        {
            get
            {
                // Follows the same image-null rebuild rule, using the installed-scene texture.
                if (_installedToolTip?.image == null)
                {
                    _installedToolTip = new GUIContent { text = "", tooltip = "Scene Is Ready To Load", image = SceneInstalledTexture };
                }

                return _installedToolTip;
            }
        }
        
        private static GUIContent _notInstalledToolTip;
        public static GUIContent NotInstalledToolTip
        {
            get
            {
                // Follows the same rebuild rule, using the not-installed texture.
                if (_notInstalledToolTip?.image == null)
                {
                    _notInstalledToolTip = new GUIContent { text = "", tooltip = "Scene Needs Installed", image = SceneNotInstalledTexture };
                }

                return _notInstalledToolTip;
            }
        }
        
        private static GUIContent _sceneMissingToolTip;
        public static GUIContent SceneMissingToolTip
        {
            get
            {
                // Follows the same rebuild rule, using the missing-scene texture.
                if (_sceneMissingToolTip?.image == null)
                {
                    _sceneMissingToolTip = new GUIContent { text = "", tooltip = "Scene File Missing", image = SceneMissingTexture };
                }

                return _sceneMissingToolTip;
            }
        }

        private static Texture _optionsTexture;
        public static Texture OptionsTexture
        {
            get
            {
                // Loaded at 20 by 20 pixels, the same size as the settings icon.
                if (_optionsTexture == null)
                {
                    _optionsTexture = TextureUtility.GetPackageTextureFromPathWithSize("Resources/EditorAssets/Textures/menu-dots.png", 20, 20);
                }

                return _optionsTexture;
            }
        }

        private static GUIContent _settingsIcon;
        public static GUIContent SettingsIcon
        {
            get
            {
                // The settings content is rebuilt, like the tooltips, whenever its image is null.
                if (_settingsIcon?.image == null)
                {
                    _settingsIcon = new GUIContent { text = "", tooltip = "Settings", image = SettingsTexture };
                }

                return _settingsIcon;
            }
        }

        private static Texture _settingsTexture;
        public static Texture SettingsTexture
        {
            get
            {
                if (_settingsTexture == null)
                {
                    // Loaded at 20 by 20 pixels and shared with SettingsIcon.
                    _settingsTexture = TextureUtility.GetPackageTextureFromPathWithSize("Resources/EditorAssets/Icons/settings-icon.png", 20, 20);
                }

                return _settingsTexture;
            }
        }

        private static Texture _updateAvailableTexture;
        public static Texture UpdateAvailableTexture
        {
            get
            {
                // The status icons from here down load at 40 by 40 pixels, twice the size of the
                // menu and settings icons.
                if (_updateAvailableTexture == null)
                {
                    _updateAvailableTexture = TextureUtility.GetPackageTextureFromPathWithSize("Resources/EditorAssets/Textures/yellow_bullet.png", 40, 40);
                }

                return _updateAvailableTexture;
            }
        }

        private static Texture _sceneInstalledTexture;
        public static Texture SceneInstalledTexture
        {
            get
            {
                // Image for InstalledToolTip.
                if (_sceneInstalledTexture == null)
                {
                    _sceneInstalledTexture = TextureUtility.GetPackageTextureFromPathWithSize("Resources/EditorAssets/Textures/green_bullet.png", 40, 40);
                }

                return _sceneInstalledTexture;
            }
        }

        private static Texture _sceneNotInstalledTexture;
        public static Texture SceneNotInstalledTexture
        {
            get
            {
                // Image for NotInstalledToolTip.
                if (_sceneNotInstalledTexture == null)
                {
                    _sceneNotInstalledTexture = TextureUtility.GetPackageTextureFromPathWithSize("Resources/EditorAssets/Textures/transparent_bullet.png", 40, 40);
                }

                return _sceneNotInstalledTexture;
            }
        }

        private static Texture _sceneMissingTexture;
        public static Texture SceneMissingTexture
        {
            get
            {
                // Image for SceneMissingToolTip.
                if (_sceneMissingTexture == null)
                {
                    _sceneMissingTexture = TextureUtility.GetPackageTextureFromPathWithSize("Resources/EditorAssets/Textures/red_bullet.png", 40, 40);
                }

                return _sceneMissingTexture;
            }
        }
    }
}
