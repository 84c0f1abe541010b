// Stand-in for Unity's renderers: nothing is drawn; each holds what the code sets (sprite, colour, material,
// sorting, property block) so the code and the player's tree can read it.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Renderers here only keep settings, and two of their reads differ from Unity's.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        /// <summary>
        /// Both names share one material, while Unity's material getter gives this renderer its own
        /// copy.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get; set; } = new Material[0];
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        /// <summary>
        /// Unity reports visible only when a camera sees it.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        /// <summary>A unit-sized mesh at the object's position, scaled by the object's scale.</summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        [SerializeField] MaterialPropertyBlock m_PropertyBlock = new MaterialPropertyBlock();
        public void SetPropertyBlock(MaterialPropertyBlock properties) => m_PropertyBlock.CopyFrom(properties);
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(m_PropertyBlock);
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }
    public class MeshRenderer : Renderer { }

    [System.Serializable]
    public class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        public void SetColor(int nameID, Color value) => m_Values[nameID] = value;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        internal void CopyFrom(MaterialPropertyBlock other)
        {
            m_Values.Clear();
            foreach (var kv in other.m_Values) m_Values[kv.Key] = kv.Value;
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }
}
