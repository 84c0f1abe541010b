// Stand-in for Unity's renderers: nothing is drawn; each holds what the code sets (sprite, colour, material,
// sorting) so the code and the player's tree can read it.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get; set; } = new Material[0];
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }
}
