/*
 * Wraps a painting backend behind a MonoBehaviour: the inspector options live here and the
 * assigned IPaintable does the work. The interval, threshold and fade-speed setters store the
 * value, then call UpdatePaintable(this) so the backend can reread the settings. OnEnable calls
 * Activate(this). Percentage queries, material reassignment and clearing are passed on to the
 * backend. The component also caches its Renderer on first use and, depending on its type, a
 * SkinnedMeshRenderer or a MeshFilter.
 */
using System;

using UnityEngine;
using UnityEngine.Rendering;

namespace Caffeine.Runtime.Paint
{
    /// <summary>
    /// Serializable so it can be stored on the component and edited in the inspector. It pairs an
    /// integer index with a name.
    /// </summary>
    [Serializable]
    public struct TextureSlot
    {
        public int Index;
        public string Name;

        public TextureSlot(int newIndex, string newName)
        {
            Index = newIndex;
            Name = newName;
        }
    };

    public class Paintable : MonoBehaviour
    {
        /// <summary>
        /// Backend that the members below call. When it is null, the setters only store their
        /// values, OnEnable does nothing and PercentagePainted returns 0.
        /// </summary>
        public IPaintable paintableImplementation;

        public TextureSlot textureSlot;
        /// <summary>
        /// Odin's ShowIf shows this field in the inspector only while percentageCounter is true.
        /// </summary>
        [Sirenix.OdinInspector.ShowIf("percentageCounter", true)][DrawCSharpProperty("PercentageInterval")][SerializeField][Tooltip("How often the counter updates.")] private float _percentageInterval = .5f;
        public float PercentageInterval
        {
            get
            {
                return _percentageInterval;
            }
            set
            {
                _percentageInterval = value;
                if(paintableImplementation != null) paintableImplementation.UpdatePaintable(this);
            }
        }

        [Sirenix.OdinInspector.ShowIf("percentageCounter", true)][DrawCSharpProperty("PercentageThreshold")][SerializeField][Tooltip("The RGBA value must be higher than this for it to be counted.")] private float _percentageThreshold = .5f;
        public float PercentageThreshold
        {
            get
            {
                return _percentageThreshold;
            }
            set
            {
                _percentageThreshold = value;
                if (paintableImplementation != null) paintableImplementation.UpdatePaintable(this);
            }
        }

        /// <summary>
        /// Enable if you want to be able to track percentages, there is a performance hit when doing this.
        /// </summary>
        [Tooltip("Enable if you want to be able to track percentages, there is a performance hit when doing this.")]
        public bool percentageCounter;

        /// <summary>
        /// Shown in the inspector only while fade is true.
        /// </summary>
        [Sirenix.OdinInspector.ShowIf("fade", true)][DrawCSharpProperty("SpeedFade")][SerializeField] private float _speedFade = 1;
        public float SpeedFade
        {
            get
            {
                return _speedFade;
            }
            set
            {
                _speedFade = value;
                if (paintableImplementation != null) paintableImplementation.UpdatePaintable(this);
            }
        }

        /// <summary>
        /// Enable if you want the painting to fade with time
        /// </summary>
        [Tooltip("Enable if you want the painting to fade with time")]
        public bool fade;

        public UVCoord uVCoord;
        public Mesh maskMesh;

        /// <summary>
        /// NonSerialized, so the cache is rebuilt at runtime rather than saved with the component.
        /// </summary>
        [NonSerialized] private Renderer cachedRenderer;
        [NonSerialized] private bool cachedRendererSet;

        [NonSerialized] private SkinnedMeshRenderer cachedSkinned;
        [NonSerialized] private MeshFilter cachedFilter;
        [NonSerialized] private bool cachedSkinnedSet;


        public Renderer CachedRenderer
        {
            get
            {
                // A separate flag is used instead of a null check, so a GameObject with no
                // Renderer is looked up once rather than on every access.
                if (!cachedRendererSet)
                {
                    CacheRenderer();
                }
                return cachedRenderer;
            }
        }

        /// <summary>
        /// Retrieves existing renderer and mesh filter.
        /// </summary>
        private void CacheRenderer()
        {
            cachedRenderer = GetComponent<Renderer>();
            cachedRendererSet = true;
            // A skinned renderer holds its own mesh, so only other renderers get a MeshFilter
            // lookup.
            if (cachedRenderer is SkinnedMeshRenderer)
            {
                cachedSkinned = (SkinnedMeshRenderer)cachedRenderer;
            }
            else
            {
                cachedFilter = GetComponent<MeshFilter>();
            }
        }

        /// <summary>
        /// Runs on every enable, so the backend is activated again after each disable and enable
        /// cycle.
        /// </summary>
        private void OnEnable()
        {
            if (paintableImplementation != null) paintableImplementation.Activate(this);
        }

        /// <summary>
        ///  Takes the material's _BufferRT render texture, reads it and counts how much has been
        ///  painted over. Counts painted pixels / The area of material's _BufferRT.
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public float PercentagePainted(ChannelType channel)
        {
            if (paintableImplementation != null)
            {
                return paintableImplementation.PercentagePainted(this, channel);
            }
            else return 0;
        }

        public void ReassignPaintableMaterials()
        {
            // Unlike PercentagePainted, this has no null check, so paintableImplementation must be
            // assigned before this method or Clear is called.
            paintableImplementation.ReassignPaintableMaterials();
        }

        public void Clear()
        {
            paintableImplementation.Clear();
        }
    }
}
