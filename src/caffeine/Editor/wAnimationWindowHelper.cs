/*
 * Looks up the editor's internal AnimationWindow type by reflection, using its assembly-qualified
 * name, and caches it after the first request.
 */
using System;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor
{
    public class wAnimationWindowHelper
    {
        private static Type animationWindowType;

        private static Type GetAnimationWindowType()
        {
            if (animationWindowType == null)
            {
                animationWindowType = Type.GetType("UnityEditor.AnimationWindow,UnityEditor");
            }

            return animationWindowType;
        }
    }
}
