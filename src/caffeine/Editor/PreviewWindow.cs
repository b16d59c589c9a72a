/*
 * Renders a single still from a scene camera into a fixed-size editor window shaped like a desktop
 * or phone layout, and draws a menu texture over the area the course menu would cover. ShowWindow
 * sets the camera viewport and target texture, renders once and copies the pixels into a
 * Texture2D, which OnGUI then redraws. OnDestroy restores the camera. The file also holds async
 * wrappers around Adapter requests and an editor-load hook that initialises config and course
 * caches.
 */
using UnityEngine;
using UnityEditor;
using System;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Graphs.SceneGraphs;
using System.Threading.Tasks;
using XNodeEditor;
using Caffeine.Services.Content;
using Caffeine.Services.Content.Requests;
using Caffeine.Runtime.Core.Models;
using Caffeine.Services;
using Caffeine.Runtime.Tools;
using Caffeine.Runtime.Core.Config;
using Caffeine.Runtime.Interactions;
using Caffeine.Runtime.Voice;
using Sirenix.OdinInspector.Editor;
using Caffeine.Runtime.Course;

namespace Caffeine.Editor {
    public static class RapidSyncAssetCreateExt
    {
        /// <summary>
        /// Wraps the value in a create request, awaits Adapter and returns only the response's
        /// Value; the node and update wrappers below follow the same pattern.
        /// </summary>
        public static async Task<Asset> CreateAssetAsync(this AssetCreate assetCreate)
        {
            AssetCreateRequest request = new AssetCreateRequest() { AssetCreate = assetCreate };
            Response<Asset> response = await Adapter.ProcessRequestAsync<AssetCreate, Asset>(request);
            return response.Value;
        }
    }

    public static class RapidSyncNodeCreateExt
    {
        public static async Task<Node> CreateAsync(this NodeCreate nodeCreate)
        {
            NodeCreateRequest request = new NodeCreateRequest() { NodeCreate = nodeCreate };
            Response<Node> response = await Adapter.ProcessRequestAsync<NodeCreate, Node>(request);
            return response.Value;
        }
    }

    public static class RapidSyncAssetExt
    {
        public static async Task<Asset> UpdateAssetAsync(this Asset asset)
        {
            AssetUpdateRequest request = new AssetUpdateRequest() { Asset = asset };
            Response<Asset> response = await Adapter.ProcessRequestAsync<Asset, Asset>(request);
            return response.Value;
        }
    }

    [InitializeOnLoad]
    static class RapidSyncSetup
    {

        static RapidSyncSetup()
        {
            RapidSyncSetupInit();
        }

        /// <summary>
        /// Uses async void so the static constructor can start it without awaiting, which is why
        /// failures are caught and logged here.
        /// </summary>
        static async void RapidSyncSetupInit()
        {
            // Bail out if this is a headless build.
            if (Application.isBatchMode)
            {
                return;
            }

            try
            {
                // The two Init calls run only after config finishes loading; if anything throws,
                // the remaining calls are skipped and only the messages are logged.
                await Config.InitEditorAsync(Application.dataPath, Application.persistentDataPath, Config.SERVER_ENVIROMENT.SERVER_CONFIG_PRODUCTION);
                SceneCourseWatcher.Init();
                Editor.Analytics.Cache.Init();
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                if (ex.InnerException != null) Debug.Log(ex.InnerException.Message);
            }
        }
    }

    public class PreviewWindow : EditorWindow
    {
        public Camera sceneCam;
        public static Texture menuSpaceTexture;
        public AuthoringSettings TelraFenSettings;
        RenderTexture previewTexture;
        Texture2D camTexture;

        /// <summary>
        /// These fields define the reference layout: a 16:9 desktop 1080 pixels high with a
        /// 400-pixel menu, and a phone 320 pixels wide with a 348-pixel menu and a 48-pixel footer.
        /// </summary>
        private float referenceDesktopRatio = 1.77778f;
        private float referenceHeightDesktop = 1080f;
        private int referenceWidthMobile = 320;
        private int fixedDesktopMenuWidth = 400;
        private int fixedMobileMenuHeight = 348;
        private int fixedMobileFooterHeight = 48;
        private float mobileRatio;
        private float desktopRatio;
        private float ratio;
        private float height;
        private bool isMobile;

        [InitializeOnLoadMethod]
        public static void Init()
        {
            // Loaded when the editor loads so that OnGUI has the overlay texture.
            menuSpaceTexture = Resources.Load<Texture>("EditorAssets/EditorButtons/xmenu");
        }

        public static void ShowWindow(string titleWindow, Camera cam, bool mobile)
        {
            PreviewWindow window = GetWindow<PreviewWindow>(titleWindow);
            window.TelraFenSettings = CachedStateSystemEditor.TelraFenSettings;
            window.mobileRatio = window.TelraFenSettings.PhoneRatio();
            window.desktopRatio = window.TelraFenSettings.DesktopRatio();
            window.sceneCam = cam;
            window.isMobile = mobile;
            
            
            if (!mobile)
            {
                window.ratio = window.desktopRatio;
                window.height = 640;
                //Edito por Menu ancho y viewport con ratio fijo vertical
                float logRatio = Mathf.Log(window.ratio * window.height / (window.referenceDesktopRatio * window.referenceHeightDesktop), 2f);
                float logHeight = Mathf.Log(window.height / window.referenceHeightDesktop, 2f);
                float lerpLogs = Mathf.Lerp(logRatio, logHeight, 0.5f);
                // The menu scale is the geometric mean of the width and height scales against the
                // reference. For example, ratio 1.77778 and height 640 give both logs ≈ -0.755, a
                // multiplier ≈ 0.593 and a menu ≈ 237 pixels wide.
                float multiplier = Mathf.Pow(2, lerpLogs);
                float menuWidth = window.fixedDesktopMenuWidth * multiplier;
                // This is the fraction of the width left for the scene. With 237 of 1138 pixels it
                // is ≈ 0.792, so the viewport starts at x ≈ 0.208.
                float previousRatio = (window.ratio * window.height - menuWidth) / (window.ratio * window.height);
                float xRectPoint = Mathf.Abs(1 - previousRatio);
                Rect screenPosition = new Rect(xRectPoint, 0, 1f, 1f);
                window.sceneCam.rect = screenPosition;
            }
            else
            {
                window.ratio = window.mobileRatio;
                // Ratio is width over height, so the phone width stays at 320. For example, ratio
                // 0.5 gives height 640.
                window.height = window.referenceWidthMobile / window.ratio;
                // The viewport is raised by the menu minus the footer. At height 640 that is y =
                // 300/640 ≈ 0.469.
                Rect screenPosition = new Rect(0, (window.fixedMobileMenuHeight - window.fixedMobileFooterHeight) / window.height, 1f , 1f );
                window.sceneCam.rect = screenPosition;
            }

            // The minimum and maximum sizes are equal, so the window can't be resized away from
            // the rendered texture size.
            window.maxSize = new Vector2(window.ratio * window.height, window.height);
            window.minSize = window.maxSize;

            //Render once the window sizes are set
            window.previewTexture = new RenderTexture((int)(window.ratio * (int)window.height), (int)window.height, 16, RenderTextureFormat.ARGB32);
            // The texture size matches the rectangle that OnGUI draws it into.
            window.previewTexture.Create();
            cam.targetTexture = window.previewTexture;
            var room = GameObject.FindObjectOfType<CourseRoom>();

            // The room's anchor objects are hidden for this single render so they stay out of the
            // still, then re-enabled afterwards.
            if (room != null)
            {
                if (room.proctoringAnchorObj != null) room.proctoringAnchorObj.SetActive(false);
                if (room.stepAttachmentsAnchorObj != null) room.stepAttachmentsAnchorObj.SetActive(false);
                if (room.stepInformationAnchorObj != null) room.stepInformationAnchorObj.SetActive(false);
            }

            cam.Render();

            if (room != null)
            {
                if (room.proctoringAnchorObj != null) room.proctoringAnchorObj.SetActive(true);
                if (room.stepAttachmentsAnchorObj != null) room.stepAttachmentsAnchorObj.SetActive(true);
                if (room.stepInformationAnchorObj != null) room.stepInformationAnchorObj.SetActive(true);
            }
            
            //Convert texture onto a Texture2D
            RenderTexture.active = window.previewTexture;
            // ReadPixels reads from RenderTexture.active, which is why the preview target is made
            // active first. The copy lets OnGUI redraw without rendering the camera again.
            window.camTexture = new Texture2D(window.previewTexture.width, window.previewTexture.height, TextureFormat.RGB24, false);
            window.camTexture.ReadPixels(new Rect(0, 0, window.previewTexture.width, window.previewTexture.height), 0, 0);
            window.camTexture.Apply();
        }

        void OnGUI()
        {
            //Export preview
            EditorGUI.DrawPreviewTexture(new Rect(0, 0, (int)(ratio * (int)height), (int)height), camTexture);

            //Code for menu space
            if (isMobile)
            {
                // The overlay height scales the 348-pixel menu by window width over 320. With
                // ratio 0.5 and height 640 it is 348 pixels high, drawn from y 292.
                EditorGUI.DrawPreviewTexture(new Rect(0, height - height * ratio * fixedMobileMenuHeight/referenceWidthMobile, (int)(ratio * (int)height), height * ratio * fixedMobileMenuHeight / referenceWidthMobile), menuSpaceTexture);
            }
            else
            {
                //Edito por ancho fijo + max height de resolución pero sin limiar su ancho. Siguen siendo proporcionales aunque 
                //hacen sólo un fit vertical cuando el ancho necesario del menú es superior a la mitad
                float logRatio = Mathf.Log(ratio * height / (referenceDesktopRatio * referenceHeightDesktop), 2f);
                // This repeats ShowWindow's multiplier, so the overlay exactly covers the strip
                // left of the camera viewport.
                float logHeight = Mathf.Log(height / referenceHeightDesktop, 2f);
                float lerpLogs = Mathf.Lerp(logRatio, logHeight, 0.5f);
                float multiplier = Mathf.Pow(2, lerpLogs);
                EditorGUI.DrawPreviewTexture(new Rect(0, 0, multiplier * fixedDesktopMenuWidth, (int)height), menuSpaceTexture);
            }
        }

        void OnDestroy()
        {
            // Resets the viewport and detaches the texture before destroying it, so the camera
            // renders normally again.
            Rect fullScreen = new Rect(0, 0, 1.0f, 1.0f);
            sceneCam.rect = fullScreen;
            sceneCam.targetTexture = null;
            DestroyImmediate(previewTexture);
        }

        void OnLostFocus()
        {
            OnDestroy();
            Close();
        }
    }
}
