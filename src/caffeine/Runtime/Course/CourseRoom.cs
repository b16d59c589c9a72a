/*
 * Scene component describing a course room: transform override values, the room's bounding box,
 * and anchors, scale factors and layout references for step information, attachments and
 * proctoring UI. Awake falls back to the BoxCollider on this object when roomBounds is unset. The
 * inspector Reset button returns both the override fields and the transform of the active object
 * named Room to identity.
 */
using System.Collections;
using Caffeine.Runtime.Attachments;
using Caffeine.Runtime.Interactions;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Caffeine.Runtime.Course
{
    [System.Serializable]
    [RequireComponent(typeof(BoxCollider))]
    [ExecuteInEditMode]
    public class CourseRoom : MonoBehaviour
    {
        private Hashtable presets;

        [Tooltip("World Position - Use to overwrite default Vector3.zero")]
        [PropertyOrder(0)]
        [TabGroup("Course", "Appearance")]
        [FoldoutGroup("Course/Appearance/Transform Override")]
        public Vector3 _position;

        [Tooltip("Rotation - Use to overwrite default Vector3.zero")]
        [PropertyOrder(0)]
        [TabGroup("Course", "Appearance")]
        [FoldoutGroup("Course/Appearance/Transform Override")]
        public Vector3 _rotation;

        [Tooltip("World Scale - Use to overwrite default Vector3.zero")]
        [PropertyOrder(0)]
        [TabGroup("Course", "Appearance")]
        [FoldoutGroup("Course/Appearance/Transform Override")]
        public Vector3 _scale = new Vector3(1, 1, 1);

        public Bounds modelsBounds;

        [HideInInspector] public BoxCollider roomBounds = new BoxCollider();
        [TabGroup("Course", "Appearance")] public GameObject stepInformationAnchorObj;
        [HideInInspector] public float uiScaleFactor = 0.003f;
        [TabGroup("Course", "Appearance")] public GameObject stepAttachmentsAnchorObj;
        [TabGroup("Course", "Appearance")] public GameObject proctoringAnchorObj;
        public LayoutElement stepInfoLayoutElement;
        public float proctorUiScaleFactor = 0.0025f;
        public GameObject proctorPlayerPanel;

        /// <summary>
        /// Finds the object by name among active objects in the loaded scenes, and that object need
        /// not be this component's object. If none is found, only the override fields are reset.
        /// </summary>
        [TabGroup("Course", "Appearance")]
        [ButtonGroup("Course/Appearance/Transform Override/TransformButtons"), FoldoutGroup("Course/Appearance/Transform Override")]
        [Button("Reset", ButtonSizes.Medium)]
        private void ResetTransformClicked()
        {
            GameObject foundRoom = GameObject.Find("Room");

            if (foundRoom != null)
            {
                GameObject room = GameObject.Find("Room");
                room.transform.position = Vector3.zero;
                room.transform.rotation = Quaternion.Euler(Vector3.zero);
                room.transform.localScale = new Vector3(1, 1, 1);
            }

            _position = Vector3.zero;
            _rotation = Vector3.zero;
            _scale = new Vector3(1, 1, 1);
        }

        public bool doProctorPanel = false;

        /// <summary>
        /// RequireComponent ensures a BoxCollider exists on this object for this fallback to find.
        /// </summary>
        void Awake()
        {
            if (roomBounds == null)
            {
                roomBounds = GetComponent<BoxCollider>();
            }
        }
    }
}
