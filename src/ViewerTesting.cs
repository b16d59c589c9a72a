/*
 * Global mutable settings: a testing flag, off by default, and two paths.
 */
using UnityEngine;

public static class ViewerTesting
{
    public static bool IsViewerTesting = false;
    public static string NodePath = "";
    public static string SceneAssetBundlePath = "";
}
