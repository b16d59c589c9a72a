/*
 * Odin editor window that shows the Course step whose idString equals
 * CachedStateSystem.currentStepId, finding the Course in the open scene when needed.
 */
using Caffeine.Runtime.Tools;
using Caffeine.Runtime.Course;
using Sirenix.OdinInspector;
using Sirenix.OdinInspector.Editor;
using System.Linq;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StepWindow : OdinEditorWindow {
    [SerializeReference]
    static Course course;

    static StepWindow current;

    [MenuItem("Caffeine/Windows/Step Window")]
    static void ShowWindow() {
        current = CreateWindow<StepWindow>("Current Step");
        course = FindObjectOfType<Course>();
        if (course == null) {
            // Opening without a Course in the scene closes the window straight away.
            current.Close();
        }
    }

    public static void Redraw() {
        course = FindObjectOfType<Course>();
        if (course == null) return;
        current = GetWindow<StepWindow>();
        current.UpdateEditors();
    }
    protected override object GetTarget() {
        if (course == null) course = FindObjectOfType<Course>();
        if (course == null) return null;
        // Returns null when no step matches the current id.
        return course.steps.FirstOrDefault(x => x.idString == CachedStateSystem.currentStepId);
    }

    protected override void OnImGUI() {
        EditorGUI.BeginChangeCheck();
        base.OnImGUI();
        if(course == null) {
            return;
        }
        // Edits made while drawing the step mark the active scene dirty so they can be saved with
        // it.
        if (EditorGUI.EndChangeCheck()) {
            EditorSceneManager.MarkSceneDirty(SceneManager.GetActiveScene());
        }
    }
}
