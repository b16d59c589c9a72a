using UnityEngine;
using System;

namespace BriraDor.Viewer.Utilities
{
    /// <summary>
    /// Chooses between the mobile and desktop layouts and locks the screen orientation to match.
    /// </summary>
    public static class AspectRatioFinder
    {
        /// <summary>
        /// This function determines if the current aspect ratio uses a mobile layout.
        /// This is determined on iOS or Android by the device model or by calculating the diagonal of the screen size.
        /// </summary>
        public static bool IsMobileRatio()
        {
	        // Platforms without a case, including WebGL and Linux, fall through to the desktop
	        // layout.
	        bool output = false;

	        switch (Application.platform)
	        {
		        case RuntimePlatform.IPhonePlayer:
			        {
				        output = IsHandheldDeviceType();
				        break;
			        }
		        case RuntimePlatform.Android:
			        {
				        output = IsHandheldDeviceType();
				        break;
			        }
		        case RuntimePlatform.WindowsEditor:
			        output =  false;
			        break;
		        case RuntimePlatform.WindowsPlayer:
			        output =  false;
			        break;
		        case RuntimePlatform.OSXPlayer:
			        output =  false;
			        break;
		        case RuntimePlatform.OSXEditor:
			        output =  false;
			        break;
		        default:
			        break;
	        }

	        // This query also forces the orientation to portrait on mobile and landscape
	        // otherwise, every time it is called.
	        Screen.orientation = output ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;

	        return output;
        }

        /// <summary>
        /// This method determines whether or not the device is a Handheld device based off of its model or its screen diagonal.
        /// </summary>
        private static bool IsHandheldDeviceType()
        {
            // The model name decides first; any iPad is treated as desktop whatever its size.
            if (SystemInfo.deviceModel.Contains("iPhone"))
            {
                return true;
            }
            else if (SystemInfo.deviceModel.Contains("iPad"))
            {
                return false;
            }
            else
            {
                // Screens under 7 inches diagonal count as handheld. For example, 1080 by 2340
                // pixels at 440 dpi gives 2.45 by 5.32 inches and a diagonal of about 5.86, so the
                // mobile layout is used.
                var screenSizeInches = 7.0f;
                // Screen.dpi can be 0 when unknown; the division then gives Infinity and the
                // result is false, so desktop.
                var width = Screen.width / Screen.dpi;
                var height = Screen.height / Screen.dpi;
                var screenDiagonalSize = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));
                return screenDiagonalSize < screenSizeInches;
            }
        }
    }
}
