// Stand-in for Unity's Material, Shader, Texture and Texture2D: hold the values that are set
// on them; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = -1;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { properties["_MainTex_Offset"] = value; } }

        public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", Vector2.one); } set { properties["_MainTex_Scale"] = value; } }

        T Get<T>(string name, T otherwise) { return properties.TryGetValue(name, out object v) && v is T t ? t : otherwise; }

        public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }

        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }

        public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }

        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }

        public void SetVector(string propertyName, Vector4 vector) { properties[propertyName] = vector; }

        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }

        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }

        internal override Object CloneAsset()
        {
            var copy = (Material)base.CloneAsset();
            copy.properties = new Dictionary<string, object>(properties);
            return copy;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        // Shaders are known by name; any name is found.
        static readonly Dictionary<string, float> globals = new Dictionary<string, float>();

        public static void SetGlobalFloat(string propertyName, float value) { globals[propertyName] = value; }

        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }

        public TextureWrapMode wrapMode { get; set; }
    }

    // Keeps its pixels; an image file loaded into it gives its size (the pixels of an image
    // file are not decoded: nothing is drawn).
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) { Resize(width, height); }

        /// <summary>
        /// The format and mipmap arguments are ignored here: the texture keeps only one Color per
        /// pixel, whatever format Unity would store.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        /// <summary>
        /// A too-short array just fills the first pixels here, and so does SetPixels32 below, while
        /// Unity reports an error for an array with too few pixels.
        /// </summary>
        public void SetPixels(Color[] colors) { System.Array.Copy(colors, pixels, System.Math.Min(colors.Length, pixels.Length)); }

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < colors.Length && i < pixels.Length; i++) pixels[i] = colors[i];
        }

        // Reads the screen, which nothing draws on: black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) pixels[(destY + y) * width + destX + x] = Color.black;
        }

        // Uploads to the graphics card, which there is not.
        public void Apply() { }

        // Takes the size of a PNG or JPEG image.
        public bool LoadImage(byte[] data)
        {
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                Resize(BigEndian(data, 16, 4), BigEndian(data, 20, 4));
                return true;
            }
            for (int i = 2; data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) return false;
                int marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    Resize(BigEndian(data, i + 7, 2), BigEndian(data, i + 5, 2));
                    return true;
                }
                i += 2 + BigEndian(data, i + 2, 2);
            }
            return false;
        }

        static int BigEndian(byte[] d, int at, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++) v = (v << 8) | d[at + i];
            return v;
        }
    }

    public enum TextureWrapMode { Clamp = 1 }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
}
