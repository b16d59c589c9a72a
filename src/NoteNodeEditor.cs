/*
 * Custom xNode editor that draws NoteNode as a square note with a scrollable, editable text area
 * and a bottom-right drag handle for resizing. Mouse events start, apply and end a drag; repaint
 * events register the handle's resize cursor; the stored width drives drawing and GetWidth.
 */
using UnityEditor;
using UnityEngine;
using XNodeEditor;
using Caffeine;
using Caffeine.Flow;
using System;

[CustomNodeEditor(typeof(NoteNode))]
public class NoteNodeEditor : NodeEditor {
    NoteNode _note;
    bool isDragging;
    Vector2 size;
    Vector2 ScrollPos;

    NoteNode note {
        get {
            return _note != null ? _note : _note = target as NoteNode;
        }
    }
    /// <summary>
    /// Empty override so the note shows no title header.
    /// </summary>
    public override void OnHeaderGUI() {
    }
    public override void OnBodyGUI() {
        Event e = Event.current;

        switch (e.type) {
            case EventType.MouseDrag:
                if (isDragging) {
                    if (isDragging) {
                        // Width follows the mouse plus 16 px but never drops below 200, and height
                        // copies it to keep the note square: mouse x 300 gives 316, mouse x 150
                        // gives 200.
                        note.width = Mathf.Max(200, (int)e.mousePosition.x + 16);
                        note.height = note.width;
                        NodeEditorWindow.current.Repaint();
                    }

                }
                break;
            case EventType.MouseDown:
                if (e.button != 0) return;
                if (NodeEditorWindow.current.nodeSizes.TryGetValue(target, out size)) {
                    // A 30 px square inset 4 px from the node's bottom-right corner in node-local
                    // coordinates; for a 200 by 200 node it spans 166 to 196 on both axes.
                    Rect resizeRect = new Rect(size.x - 34, size.y - 34, 30, 30);
                    if (resizeRect.Contains(e.mousePosition)) {
                        isDragging = true;
                    }
                }
                break;
            case EventType.MouseUp:
                isDragging = false;
                break;
            case EventType.Repaint:
                if (NodeEditorWindow.current.nodeSizes.TryGetValue(target, out size)) {
                    // Same handle built from the node's grid position and converted to window
                    // space, since the cursor rectangle is added through onLateGUI in window
                    // coordinates.
                    Rect resizeRect = new Rect(base.target.position, new Vector2(30, 30));
                    resizeRect.y += size.y - 34;
                    resizeRect.x += size.x - 34;
                    resizeRect = NodeEditorWindow.current.GridToWindowRect(resizeRect);
                    NodeEditorWindow.current.onLateGUI += () => AddMouseRect(resizeRect);
                }
                break;
            case EventType.Layout:
                break;

        }

        GUILayout.Space(note.height);
        GUI.DrawTexture(new Rect(0, 0, note.width, note.height), FlowEditorResources.noteTex);

        GUIStyle style = new GUIStyle(EditorStyles.textArea);
        style = new GUIStyle(FlowEditorResources.noteSkin.textArea);
        style.wordWrap = true;
        style.font = FlowEditorResources.noteSkin.font;
        // Integer division: width 200 gives font size 16.
        style.fontSize = note.width / 12;
        style.fontStyle = FontStyle.Bold;

        Color prevBackground = GUI.backgroundColor;
        Color prevContent = GUI.contentColor;

        GUI.backgroundColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        GUI.contentColor = Color.black;

        float height = style.CalcHeight(new GUIContent(note.noteString), note.width * 0.67f);
        height = Mathf.Max(height, note.height * 0.66f);

        // For a 200 by 200 note the viewport sits at (33, 40) and is 144 by 134; content is at
        // least 132 tall, so it scrolls only when the text needs more.
        ScrollPos = GUI.BeginScrollView(new Rect(note.width /6, note.width * 0.2f, note.width * 0.72f, note.height * 0.67f), ScrollPos, new Rect(0, 0, note.width * 0.65f, height));

        note.noteString = EditorGUI.TextArea(new Rect(0, 0, note.width * 0.67f, height), note.noteString, style);

        GUI.EndScrollView();

        GUI.backgroundColor = prevBackground;
        GUI.contentColor = prevContent;
    }
    public static void AddMouseRect (Rect rect) {
        EditorGUIUtility.AddCursorRect(rect, MouseCursor.ResizeUpLeft);
    }

    public override int GetWidth() {
        return note.width;
    }
}
