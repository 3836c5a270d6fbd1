// Stand-in for the Unity engine: textures with a real pixel buffer (JPG and PNG decoded by StbImageSharp),
// and plain holders for sprites, materials, shaders, meshes and text assets.
using System;
using System.IO;
using StbImageSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, ETC_RGB4 = 34 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color32[] pixels;
        int w, h;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            Allocate(width, height);
        }

        public TextureFormat format { get; private set; }
        public override int width { get { return w; } set { } }
        public override int height { get { return h; } set { } }
        /// <summary>False for a texture read through WWW.textureNonReadable: its pixels cannot be read.</summary>
        public bool isReadable { get; internal set; } = true;

        void Allocate(int width, int height)
        {
            w = Math.Max(0, width); h = Math.Max(0, height);
            pixels = new Color32[w * h];
        }

        void CheckReadable()
        {
            if (!isReadable) throw new UnityException("Texture '" + name + "' is not readable.");
        }

        public Color GetPixel(int x, int y)
        {
            CheckReadable();
            if (w == 0 || h == 0) return Color.clear;
            x = Math.Max(0, Math.Min(w - 1, x)); y = Math.Max(0, Math.Min(h - 1, y));
            return pixels[y * w + x];
        }



        public Color[] GetPixels() { return GetPixels(0, 0, w, h); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckReadable();
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + " + " + blockWidth + " > " + w + ") or (" + y + " + " + blockHeight + " > " + h + ")");
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = pixels[(y + j) * w + x + i];
            return result;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (x < 0 || y < 0 || x + blockWidth > w || y + blockHeight > h || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Texture rectangle is out of bounds or the array is too small.");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) pixels[(y + j) * w + x + i] = colors[j * blockWidth + i];
        }

        public Color32[] GetPixels32() { CheckReadable(); return (Color32[])pixels.Clone(); }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels, colors.Length);
        }

        /// <summary>Changes the size; the contents are undefined afterwards (here: cleared).</summary>
        public bool Resize(int width, int height) { Allocate(width, height); return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }

        /// <summary>
        /// Apply here does nothing, unlike Unity, which uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// The only effect is to mark the texture unreadable when asked; no pixel data is uploaded,
        /// unlike Unity.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { if (makeNoLongerReadable) isReadable = false; }

        /// <summary>Decodes a JPG or PNG into this texture; rows go bottom-up, as in Unity.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { image = null; }
            if (image == null)
            {
                // Unity turns data it cannot decode into its 8x8 error texture.
                Allocate(8, 8);
                for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(255, 0, 255, 255);
                return false;
            }
            Allocate(image.Width, image.Height);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int s = ((h - 1 - y) * w + x) * 4;
                    pixels[y * w + x] = new Color32(image.Data[s], image.Data[s + 1], image.Data[s + 2], image.Data[s + 3]);
                }
            isReadable = true;
            return true;
        }

        public bool LoadImage(byte[] data, bool markNonReadable) { bool ok = LoadImage(data); isReadable = !markNonReadable; return ok; }
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        /// <summary>
        /// The box is always centred on the origin and ignores the pivot, while Unity shifts a
        /// sprite's bounds by its pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// A shader comes back for any name, unlike Unity, which returns null when no shader by
        /// that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; }
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// The value is dropped, unlike Unity, which stores it on the material under the given
        /// property.
        /// </summary>
        public void SetFloat(string property, float value) { }
        /// <summary>
        /// Every property name sets mainTexture here, unlike Unity, which sets only the named
        /// texture property.
        /// </summary>
        public void SetTexture(string property, Texture value) { mainTexture = value; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        /// <summary>
        /// No normals are computed in this stub, unlike Unity, which rebuilds them from the
        /// triangles.
        /// </summary>
        public void RecalculateNormals() { }
        /// <summary>
        /// The colors array is left as it was, unlike Unity, whose Clear drops all vertex data
        /// including colours.
        /// </summary>
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
    }

    public sealed class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
        public int samples { get; internal set; }
        internal byte[] data;
    }

    /// <summary>Resources.Load from Assets/Resources: text and binary files as TextAsset, images as Texture2D,
    /// and a prefab as a plain text file listing its components' class names, one a line.</summary>
    public static class Resources
    {
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly System.Collections.Generic.Dictionary<string, Object> registered = new System.Collections.Generic.Dictionary<string, Object>();

        /// <summary>Host: an asset of the project that is not written as a file here (a prefab with an inner layout, built by the host).</summary>
        public static void Register(string path, Object asset) { registered[path] = asset; }

        internal static void ClearRegistered() { registered.Clear(); }

        static string Find(string path)
        {
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string stem = Path.GetFileName(path);
            foreach (string file in Directory.GetFiles(dir))
                if ((Path.GetFileName(file) == stem || Path.GetFileNameWithoutExtension(file) == stem) && !file.EndsWith(".meta")) return file;
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object asset)) return type.IsInstanceOfType(asset) ? asset : null;
            string file = Find(path);
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object result;
            if (ext == ".prefab") result = LoadPrefab(file);
            else if (Array.IndexOf(imageExtensions, ext) >= 0 && !typeof(TextAsset).IsAssignableFrom(type))
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(file));
                result = typeof(Sprite).IsAssignableFrom(type) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : (Object)texture;
            }
            else result = new TextAsset(File.ReadAllBytes(file));
            if (result != null) result.name = Path.GetFileNameWithoutExtension(file);
            return type.IsInstanceOfType(result) ? result : null;
        }

        // A prefab is an inactive template object kept out of the scene; Instantiate copies it.
        static GameObject LoadPrefab(string file)
        {
            var go = new GameObject(Path.GetFileNameWithoutExtension(file));
            go.SetActive(false);
            GameObject.all.Remove(go);
            go.keptOnLoad = true;
            foreach (string line in File.ReadAllLines(file))
            {
                string typeName = line.Trim();
                if (typeName.Length == 0 || typeName.StartsWith("#")) continue;
                Type type = FindType(typeName);
                if (type == null) { Debug.LogError("Prefab " + file + ": no component class " + typeName); continue; }
                go.AddComponent(type);
            }
            go.prefabActive = true;
            return go;
        }

        internal static Type FindType(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = assembly.GetType(name);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
            }
            return null;
        }

        /// <summary>
        /// Nothing is unloaded; the operation comes back already done, unlike Unity, which frees
        /// unreferenced assets over time.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}
