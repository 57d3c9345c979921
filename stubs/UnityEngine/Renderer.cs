// Stand-in for Unity's Renderer: holds its materials and settings; it draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;

        public bool enabled { get; set; } = true;

        public bool castShadows { get; set; } = true;

        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; }
        }

        // The renderer's own copies of its shared materials, made when first asked for.
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < shared.Length; i++)
                        if (shared[i] != null)
                        {
                            string name = shared[i].name;
                            shared[i] = (Material)shared[i].CloneAsset();
                            shared[i].name = name + " (Instance)";
                        }
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; instanced = true; }
        }

        public Material material
        {
            get { return shared.Length > 0 ? materials[0] : null; }
            set { materials = new[] { value }; }
        }

        /// <summary>
        /// A zero-size box at the transform's position; Unity gives the world bounds of what the
        /// renderer draws.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
}
