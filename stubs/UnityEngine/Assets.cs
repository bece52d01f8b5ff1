// Stand-in for the Unity engine: assets and their loading (Resources, AssetBundle, WWW and the
// async requests; TextAsset, Sprite, Texture, Texture2D, Font, Material, Shader). No art exists:
// a load gives a blank placeholder of the asked type named after the path's last part, a prefab
// placeholder being an asset GameObject outside the scene until instantiated (an untyped load gives
// a font or a material where a blank src/Resources/<path>.ttf or .mat stands for one). Text data
// comes from src/Resources/<path>.<ext>; the web is the folder stubs/web/<host>/<path>; nothing
// goes over a network. An asset bundle file there is text listing its asset names, one per line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes" };
        /// <summary>Blank files in src/Resources that stand for art an untyped load must tell apart.</summary>
        private static readonly Dictionary<string, Type> artExtensions = new Dictionary<string, Type> { { ".ttf", typeof(Font) }, { ".mat", typeof(Material) } };
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset) return asset;
            asset = LoadUncached(path, systemTypeInstance);
            if (!ReferenceEquals(asset, null)) loaded[key] = asset;
            return asset;
        }

        private static Object LoadUncached(string path, Type type)
        {
            string assetName = LastPart(path);
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                string file = DataFile(path);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = assetName };
                if (type == typeof(TextAsset)) return null;
                type = typeof(GameObject);
                foreach (KeyValuePair<string, Type> art in artExtensions)
                {
                    if (File.Exists(Path.Combine(Application.RepositoryRoot, "src", "Resources", path + art.Key))) type = art.Value;
                }
            }
            // Any path gives a blank placeholder here, unlike Unity, where Resources.Load returns
            // null when no asset exists at the path; so a missing prefab or sprite never comes
            // back as null.
            return BlankAsset(type, assetName, true);
        }

        private static string DataFile(string path)
        {
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(Application.RepositoryRoot, "src", "Resources", path + ext);
                if (File.Exists(file)) return file;
            }
            return null;
        }

        internal static string LastPart(string path)
        {
            string trimmed = (path ?? string.Empty).TrimEnd('/');
            return trimmed.Substring(trimmed.LastIndexOf('/') + 1);
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        private static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load is done at once, during this call, unlike Unity, which loads in the
            // background; only the asset property stays null until the operation reports isDone.
            return new ResourceRequest(Load(path, type));
        }

        /// <summary>
        /// Nothing is freed here, and the loaded cache keeps every asset, unlike Unity, which
        /// unloads the assets nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        /// <summary>A blank object of the type: a prefab placeholder for GameObject (or a component
        /// type, which it then carries), else an empty asset.</summary>
        internal static Object BlankAsset(Type type, string name, bool asPrefab = true)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return EngineDriver.CreatePlaceholderAsset(name);
            if (typeof(Component).IsAssignableFrom(type)) return EngineDriver.CreatePlaceholderAsset(name).GetComponent(type);
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        internal static void Reset() { loaded.Clear(); }
    }

    public class ResourceRequest : AsyncOperation
    {
        private readonly Object loadedAsset;

        internal ResourceRequest(Object asset) { loadedAsset = asset; }

        /// <summary>
        /// Before isDone this stub gives null, unlike Unity, where reading asset early waits for
        /// the load to finish and then returns it.
        /// </summary>
        public Object asset { get { return isDone ? loadedAsset : null; } }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this(new byte[0]) { }

        internal TextAsset(byte[] data) { this.data = data; }

        public byte[] bytes { get { return (byte[])data.Clone(); } }

        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return reader.ReadToEnd();
            }
        }

        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        /// <summary>
        /// A texture not made with a size reports 100 by 100 here, unlike Unity, where width and
        /// height are those of the image.
        /// </summary>
        internal int m_Width = 100;
        internal int m_Height = 100;

        internal Texture() { }

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D() { }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect = new Rect(0f, 0f, 100f, 100f);
        private Vector2 m_Pivot = new Vector2(50f, 50f);
        private float m_PixelsPerUnit = 100f;

        internal Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                m_Texture = texture,
                m_Rect = rect,
                m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                m_PixelsPerUnit = pixelsPerUnit,
                name = texture != null ? texture.name : string.Empty
            };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public Texture2D texture
        {
            get
            {
                if (ReferenceEquals(m_Texture, null)) m_Texture = new Texture2D((int)m_Rect.width, (int)m_Rect.height) { name = name };
                return m_Texture;
            }
        }

        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

        /// <summary>The sprite's extent in world units, around its pivot.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = m_Rect.size / m_PixelsPerUnit;
                Vector2 center = (m_Rect.size / 2f - m_Pivot) / m_PixelsPerUnit;
                return new Bounds(center, size);
            }
        }
    }

    /// <summary>A dynamic font (as imported TrueType fonts are) of default size 16.</summary>
    public sealed class Font : Object
    {
        private Material m_Material;
        private int m_FontSize = 16;
        private bool m_Dynamic = true;

        internal Font() { }

        public Material material
        {
            get
            {
                if (ReferenceEquals(m_Material, null)) m_Material = new Material { name = "Font Material" };
                return m_Material;
            }
            set { m_Material = value; }
        }

        public int fontSize { get { return m_FontSize; } }
        public bool dynamic { get { return m_Dynamic; } }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        private static readonly List<string> propertyNames = new List<string>();

        internal Shader() { }

        public static Shader Find(string name)
        {
            Shader shader;
            // Any name gives a shader here, made on first use, unlike Unity, where Shader.Find
            // returns null for a shader it does not know.
            if (!shaders.TryGetValue(name, out shader) || !shader) shaders[name] = shader = new Shader { name = name };
            return shader;
        }

        public static int PropertyToID(string name)
        {
            int id = propertyNames.IndexOf(name);
            if (id < 0)
            {
                propertyNames.Add(name);
                id = propertyNames.Count - 1;
            }
            return id;
        }

        internal static string PropertyName(int id) { return propertyNames[id]; }

        /// <summary>Nothing is drawn, so there is nothing to warm up.</summary>
        public static void WarmupAllShaders() { }
    }

    /// <summary>Keeps the property values set on it; nothing is drawn.</summary>
    public class Material : Object
    {
        private Shader m_Shader;
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        internal Material() { }

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            properties = new Dictionary<string, object>(source.properties);
            name = source.name;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        private T Get<T>(string property, T fallback)
        {
            object value;
            return properties.TryGetValue(property, out value) && value is T ? (T)value : fallback;
        }

        /// <summary>
        /// True only for properties set on this material, unlike Unity, where HasProperty asks
        /// whether the shader declares the property, set or not.
        /// </summary>
        public bool HasProperty(string name) { return properties.ContainsKey(name); }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.PropertyName(nameID), value); }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public void SetTexture(string name, Texture value) { properties[name] = value; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return Get<Texture>("_MainTex", null); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return Get("_MainTex_ST_scale", Vector2.one); }
            set { properties["_MainTex_ST_scale"] = value; }
        }

        public Vector2 mainTextureOffset
        {
            get { return Get("_MainTex_ST_offset", Vector2.zero); }
            set { properties["_MainTex_ST_offset"] = value; }
        }
    }

    // ---- asset bundles ----

    public sealed class AssetBundle : Object
    {
        private readonly List<string> assetNames = new List<string>();
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        private AssetBundle() { }

        /// <summary>A placeholder bundle: its text lists the asset names, one per line.</summary>
        internal static AssetBundle FromBytes(byte[] bytes, string bundleName)
        {
            if (bytes == null || bytes.Length == 0) return null;
            AssetBundle bundle = new AssetBundle { name = bundleName ?? string.Empty };
            using (var reader = new StringReader(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF')))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0) bundle.assetNames.Add(line.Trim());
                }
            }
            return bundle;
        }

        public static AssetBundle LoadFromMemory(byte[] binary) { return FromBytes(binary, null); }

        private static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return FromBytes(File.ReadAllBytes(path), Path.GetFileName(path));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest(LoadFromFile(path));
        }

        public string[] GetAllAssetNames() { return assetNames.ToArray(); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            if (destroyed) return null;
            if (type == typeof(Object)) type = TypeByExtension(name);
            string key = type.FullName + ":" + name;
            Object asset;
            if (!assets.TryGetValue(key, out asset) || !asset)
            {
                // Any name gives a blank asset, whether or not the bundle lists it, unlike Unity,
                // which returns null for an asset that is not in the bundle.
                asset = Resources.BlankAsset(type, Path.GetFileNameWithoutExtension(name));
                assets[key] = asset;
            }
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(LoadAsset<T>(name)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }

        private static Type TypeByExtension(string name)
        {
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".mat": return typeof(Material);
                case ".png":
                case ".jpg":
                case ".tga":
                case ".psd": return typeof(Texture2D);
                case ".txt":
                case ".bytes":
                case ".xml":
                case ".json": return typeof(TextAsset);
                case ".ttf":
                case ".otf": return typeof(Font);
                case ".shader": return typeof(Shader);
                default: return typeof(GameObject);
            }
        }

        /// <summary>Frees the bundle; with true, the assets taken from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in assets.Values) Object.DestroyImmediate(asset);
            }
            assets.Clear();
            destroyed = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        private readonly AssetBundle bundle;

        internal AssetBundleCreateRequest(AssetBundle bundle) { this.bundle = bundle; }

        /// <summary>
        /// Null before isDone, unlike Unity, where reading assetBundle early waits for the load to
        /// finish.
        /// </summary>
        public AssetBundle assetBundle { get { return isDone ? bundle : null; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        private readonly Object loadedAsset;

        internal AssetBundleRequest(Object asset) { loadedAsset = asset; }

        /// <summary>
        /// Null before isDone here too, where Unity waits for the load instead.
        /// </summary>
        public Object asset { get { return isDone ? loadedAsset : null; } }
        public Object[] allAssets { get { return isDone && loadedAsset != null ? new[] { loadedAsset } : new Object[0]; } }
    }

    // ---- the web ----

    /// <summary>
    /// Reads the URL from the folder that stands for the web: http(s)://host/path is
    /// &lt;web root&gt;/host/path (see ENGINE_WEB_ROOT in Application), file:// a local file. It
    /// completes after DownloadTime of game time, its progress growing evenly; a missing file gives
    /// error "404 Not Found" and no bytes.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>Seconds of game time that a download takes.</summary>
        private const float DownloadTime = 0.5f;

        private readonly string address;
        private readonly int doneFrame = Time.frameCount + 1;
        private readonly float startTime = Time.time;
        private byte[] data;
        private string failure;
        private bool read;

        public WWW(string url) { address = url; }

        /// <summary>
        /// The version is ignored and nothing is cached, so each call reads the file anew, unlike
        /// Unity, which keeps the download in its cache under that version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public bool isDone { get { return Time.frameCount >= doneFrame && Time.time - startTime >= DownloadTime; } }
        public float progress { get { return isDone ? 1f : Mathf.Clamp01((Time.time - startTime) / DownloadTime); } }
        public override bool keepWaiting { get { return !isDone; } }

        public string error
        {
            get
            {
                Read();
                return failure;
            }
        }

        public byte[] bytes
        {
            get
            {
                Read();
                return data ?? new byte[0];
            }
        }

        /// <summary>The downloaded image as a texture; nothing is drawn, so its pixels are not read.</summary>
        public Texture2D texture
        {
            // A new blank 100 by 100 texture on every read, whatever was downloaded, unlike Unity,
            // which returns a texture of the image's size.
            get { return new Texture2D(); }
        }

        public AssetBundle assetBundle
        {
            get { return AssetBundle.FromBytes(bytes, Resources.LastPart(LocalPath(address) ?? string.Empty)); }
        }

        private void Read()
        {
            if (read || !isDone) return;
            read = true;
            string path = LocalPath(address);
            if (path != null && File.Exists(path)) data = File.ReadAllBytes(path);
            else failure = path == null ? "Malformed URL" : "404 Not Found";
        }

        private static string LocalPath(string url)
        {
            Uri uri;
            if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri)) return null;
            if (uri.IsFile) return uri.LocalPath;
            string webRoot = Application.Setting("ENGINE_WEB_ROOT") ?? Path.Combine(Application.RepositoryRoot, "stubs", "web");
            string relative = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
            return Path.Combine(webRoot, uri.Host, relative);
        }

        public void Dispose() { data = null; }
    }
}
