/*
 * Editor utility window that asks the user to pick one scene path from a list and returns the
 * choice through a TaskCompletionSource. InitWithMultipleScenePaths opens the window, hands it the
 * paths and the source, then awaits the source's task. The task completes with the chosen path
 * when Select is pressed, or with null if the window is destroyed first.
 */
using Caffeine.Editor;
using Caffeine.Editor.UI.Styles;
using System.Threading.Tasks;
using UnityEditor;
using UnityEngine;

public class MultipleScenesDetected : EditorWindow {

    private int selectedNameIndex = 0;
    static string _message = "Which scene is your course associated with?";
    private string[] _scenePaths;
    static Vector2 _size = new Vector2(400, 150);


    /// <summary>
    /// Computed once, when the class is first initialized, from the screen size at that time.
    /// </summary>
    static Vector2 _position = new Vector2(Screen.width / 2 - _size.x / 2, Screen.height / 2 - _size.y / 2);  // center
    static Rect _rect = new Rect(_position.x, _position.y, _size.x, _size.y);
    static Rect _selectRect = new Rect(new Vector2(_size.x / 2 - 100, _size.y - 70), new Vector2(200, 35));

    private TaskCompletionSource<string> _source;

    public static async Task<string> InitWithMultipleScenePaths (string[] paths, TaskCompletionSource<string> source) {
        MultipleScenesDetected newUtilityWindow = EditorWindow.GetWindowWithRect<MultipleScenesDetected>(_rect, true, "Multiple Scenes Detected", true);
        newUtilityWindow._scenePaths = paths;
        newUtilityWindow._source = source;
        newUtilityWindow.Show();

        return await newUtilityWindow._source.Task;
    }

    void OnDestroy () {
        // Select completes the task before closing, so this guard stops a second SetResult, which
        // would throw.
        if (!_source.Task.IsCompleted) {
            _source.SetResult(null);
        }
    }

    void OnGUI () {
        GUI.BeginGroup(new Rect(Vector2.zero, _size));
        GUILayout.BeginVertical();
        GUILayout.Space(15);
        GUILayout.Label(_message, GSHelper.MessageStyle);
        float lineHeight = EditorStyles.popup.fixedHeight;
        Rect dropdownRect = new Rect(_size.x / 2 - 127, _size.y / 2 - lineHeight * 2, 255, lineHeight);


        selectedNameIndex = EditorGUI.Popup(dropdownRect, selectedNameIndex, _scenePaths);
        GUILayout.Space(25);

        if (GUI.Button(_selectRect, "Select", GSHelper.ButtonStyleSelect)) {
            string path = _scenePaths[selectedNameIndex];
            _source.SetResult(path);
            Close();
        }

        GUILayout.EndVertical();
        GUI.EndGroup();
    }


}
