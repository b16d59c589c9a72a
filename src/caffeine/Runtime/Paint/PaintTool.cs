/*
 * Holds a paint tool's settings as serialized fields. Each is exposed through a property whose
 * setter stores the new value and then passes the whole component to
 * paintToolImplementation.UpdateParameters. ToolActive goes through SetToolActive instead. Values
 * written straight into the backing fields skip these calls.
 */
using Caffeine.Editor;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

namespace Caffeine.Runtime.Paint
{
    public class PaintTool : MonoBehaviour
    {
        /// <summary>
        /// Every setter checks this for null before forwarding, so settings can be changed before
        /// an implementation is attached.
        /// </summary>
        public IPaintTool paintToolImplementation;
        public PaintToolType toolType;


        /// <summary>
        /// Texture and RandomDecalAngle are shown only while this flag is set.
        /// </summary>
        [SerializeField]
        [DrawCSharpProperty("Decal")]
        private bool _decal;
        public bool Decal
        {
            get => _decal;
            set
            {
                _decal = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }
        /// <summary>
        /// Like Texture, this is hidden unless Decal is on.
        /// </summary>
        [SerializeField]
        [DrawCSharpProperty("RandomDecalAngle")]
        [ShowIf("Decal")]
        private bool _randomDecalAngle;
        public bool RandomDecalAngle
        {
            get => _randomDecalAngle;
            set
            {
                _randomDecalAngle = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }

        [SerializeField]
        [DrawCSharpProperty("Color")]
        private Color _color = Color.red;
        public Color Color
        {
            get => _color;
            set
            {
                _color = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }

        [SerializeField]
        [DrawCSharpProperty("BlendMode")]
        private BlendMode _blendMode;
        public BlendMode BlendMode
        {
            get => _blendMode;
            set
            {
                _blendMode = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }
        /// <summary>
        /// -1 sets every bit of the mask, so by default all layers are included.
        /// </summary>
        [SerializeField]
        [DrawCSharpProperty("Layers")]
        private LayerMask _layers = -1;
        public LayerMask Layers
        {
            get => _layers;
            set
            {
                _layers = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }


        /// <summary>
        /// The default Vector4.one sets all four components to 1.
        /// </summary>
        [SerializeField]
        [DrawCSharpProperty("Channels")]
        private Vector4 _channels = Vector4.one;
        public Vector4 Channels
        {
            get => _channels;
            set
            {
                _channels = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }

        [SerializeField]
        [DrawCSharpProperty("Opacity")]
        private float _opacity = 1;
        public float Opacity
        {
            get => _opacity;
            set
            {
                _opacity = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }




        [SerializeField]
        [DrawCSharpProperty("Radius")]
        private float _radius = 0.1f;
        public float Radius
        {
            get => _radius;
            set
            {
                _radius = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }


        [SerializeField]
        [DrawCSharpProperty("Hardness")]
        private float _hardness = 5f;
        public float Hardness
        {
            get => _hardness;
            set
            {
                _hardness = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }

        [SerializeField]
        [DrawCSharpProperty("Texture")]
        [ShowIf("Decal")]
        private Texture _texture;
        public Texture Texture
        {
            get => _texture;
            set
            {
                _texture = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }

        /// <summary>
        /// PointA and PointB are shown only for BetweenPointsPainting.
        /// </summary>
        [SerializeField]
        [DrawCSharpProperty("PointA")]
        [ShowIf("toolType", PaintToolType.BetweenPointsPainting)]
        private Transform _pointA;
        public Transform PointA
        {
            get => _pointA;
            set
            {
                _pointA = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }

        [SerializeField]
        [DrawCSharpProperty("PointB")]
        [ShowIf("toolType", PaintToolType.BetweenPointsPainting)]
        private Transform _pointB;
        public Transform PointB
        {
            get => _pointB;
            set
            {
                _pointB = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }

        /// <summary>
        /// ImpulseThreshold and OnlyUseFirstContact are shown only for CollisionPainting.
        /// </summary>
        [SerializeField]
        [DrawCSharpProperty("ImpulseThreshold")]
        [ShowIf("toolType", PaintToolType.CollisionPainting)]
        private float _impulseThreshold = 1f;
        public float ImpulseThreshold
        {
            get => _impulseThreshold;
            set
            {
                _impulseThreshold = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }

        [SerializeField]
        [DrawCSharpProperty("OnlyUseFirstContact")]
        [ShowIf("toolType", PaintToolType.CollisionPainting)]
        private bool _onlyUseFirstContact;
        public bool OnlyUseFirstContact
        {
            get => _onlyUseFirstContact;
            set
            {
                _onlyUseFirstContact = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.UpdateParameters(this);
            }
        }

        [Tooltip("Collision painting does not support network sync.")]
        public bool networkSync = true;

        //activate or desactivate tool
        private bool _toolActive = true;
        /// <summary>
        /// Unlike the other settings, this calls SetToolActive with the new value instead of
        /// UpdateParameters. Its backing field is private without SerializeField, so it is not
        /// saved and starts as true.
        /// </summary>
        public bool ToolActive
        {
            get => _toolActive;
            set
            {
                _toolActive = value;

                if (paintToolImplementation != null)
                    paintToolImplementation.SetToolActive(value);
            }
        }

        /// <summary>
        /// The field initializer gives each new instance its own GUID string.
        /// </summary>
        [HideInInspector]
        public string idString = Guid.NewGuid().ToString();
        /// <summary>
        /// Replaces the identifier with a fresh GUID; a copied component keeps the same idString
        /// until this is called.
        /// </summary>
        public void NewID()
        {
            idString = Guid.NewGuid().ToString();
        }
    }
}
