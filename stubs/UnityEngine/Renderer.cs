// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer and SpriteRenderer: they hold materials and colour and draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        // Never changed in place (always replaced), so copies made by Instantiate can share it safely.
        private Material[] mats = new Material[0];
        // Instance id of the renderer that made its own copies of mats; 0 while they are shared.
        private int instancedBy;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { sharedMaterials = new Material[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])mats.Clone(); }
            set
            {
                mats = value == null ? new Material[0] : (Material[])value.Clone();
                instancedBy = 0;
            }
        }

        // Reading these gives the renderer its own copies, so changes do not spread to other renderers.
        public Material[] materials
        {
            get
            {
                if (instancedBy != GetInstanceID())
                {
                    Material[] own = new Material[mats.Length];
                    for (int i = 0; i < mats.Length; i++)
                    {
                        if (mats[i] != null)
                        {
                            own[i] = new Material(mats[i]);
                            own[i].name = mats[i].name + " (Instance)";
                        }
                    }
                    mats = own;
                    instancedBy = GetInstanceID();
                }
                return (Material[])mats.Clone();
            }
            set
            {
                sharedMaterials = value;
                instancedBy = GetInstanceID();
            }
        }

        public Material material
        {
            get
            {
                Material[] own = materials;
                return own.Length > 0 ? own[0] : null;
            }
            set { materials = new Material[] { value }; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }
}
