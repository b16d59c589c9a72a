using UnityEngine;

namespace Caffeine.Runtime.Tools
{
    /// <summary>
    /// Authoring preview sizes (width, height) for the desktop and phone step previews.
    /// </summary>
    public class AuthoringSettings : ScriptableObject
    {
        public Vector2 desktopPreview = new Vector2(1920, 1080);
        public Vector2 phonePreview = new Vector2(2532, 1170);

        public float DesktopRatio() => desktopPreview.x / desktopPreview.y;

        public float PhoneRatio() => phonePreview.x / phonePreview.y;
    }
}
