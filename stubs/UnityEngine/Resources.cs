// Stand-in for Unity's UnityEngine.Resources and its asset types: text assets are read from Resources/ beside the
// assembly, sprites and textures are blank placeholders, prefabs come from the host's prefab table.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] textExtensions = { ".json", ".txt", ".csv", ".bytes", "" };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                GameObject prefab = Engine.Prefabs?.Invoke(path);
                if (prefab != null)
                {
                    return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
                }
                if (type != typeof(Object))
                {
                    return null;
                }
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in textExtensions)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                    }
                }
                return null;
            }
            // art is not shipped: a blank placeholder of the asked type
            Object placeholder = (Object)Activator.CreateInstance(type, true);
            // Any path gives a non-null object for these types. Unity's Load returns null when no
            // asset is at the path.
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; } = "";

        public override string ToString()
        {
            return text;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // This only runs the constructor. Unity's CreateInstance also sends Awake and
            // OnEnable.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    block[j * blockWidth + i] = pixels[(y + j) * width + x + i];
                }
            }
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        /// <summary>
        /// The body is empty, so pixels stay only in this object. Unity's Apply uploads them to the
        /// GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public sealed class Sprite : Object
    {
    }
}
