/*
 * Node data for a note: its text, a 200 by 200 default size, a skin and a texture, shown with a
 * transparent node tint.
 */
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;
using UnityEngine.SceneManagement;
using Caffeine.Flow.Nodes;
using Caffeine.Editor;
using Caffeine.Flow;

[NodeTint(0f, 0f, 0f, 0f)]
public class NoteNode : TelraFen_Node {
    
    public string noteString;
    public int width = 200;
    public int height = 200;
    public GUISkin skin;
    public Texture noteTexture;
}
