// Stand-in for UnityEngine (Unity engine API): Resources, assets (TextAsset, Texture, Texture2D, Shader) and prefab placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data);
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Takes the size from a PNG header.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage returns false for data it cannot decode; this stub returns true
            // for any non-empty array.
            if (data == null || data.Length == 0) return false;
            // Only a PNG header changes the size; other data, JPEG included, keeps the 2x2 size,
            // whereas Unity decodes the pixels and sizes the texture from them.
            if (data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            return true;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for a shader name it cannot find; this stub always returns a new
        /// Shader with that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] images = { ".png", ".jpg", ".jpeg" }, sounds = { ".wav", ".ogg", ".mp3" };
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>A file Resources/&lt;path&gt;.* as a TextAsset (Texture2D for images); without a file a blank texture
        /// for texture requests and non-prefab paths, else a prefab placeholder (see <see cref="Placeholders"/>).</summary>
        public static Object Load(string path, Type type)
        {
            path = path.Replace('\\', '/');
            // Unity returns null when no asset exists at the path; this stub does so only when the
            // request is neither a texture nor a prefab.
            bool texture = typeof(Texture).IsAssignableFrom(type) || type == typeof(Object) && !path.StartsWith("Prefabs/", StringComparison.OrdinalIgnoreCase);
            bool prefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            string key = (texture ? "t:" : prefab ? "p:" : "a:") + path;
            if (cache.TryGetValue(key, out Object hit) && hit) return Fit(hit, type);
            string file = FindFile(path);
            Object asset;
            if (file != null && images.Contains(Path.GetExtension(file).ToLowerInvariant()))
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(file));
                asset = tex;
            }
            else if (file != null && sounds.Contains(Path.GetExtension(file).ToLowerInvariant())) asset = new AudioClip(File.ReadAllBytes(file));
            else if (file != null) asset = new TextAsset(File.ReadAllBytes(file));
            else if (texture) asset = new Texture2D(2, 2);
            else if (!prefab) return null;
            else asset = Placeholders.Create(path);
            asset.name = Path.GetFileName(path);
            cache[key] = asset;
            return Fit(asset, type);
        }

        static Object Fit(Object asset, Type type) =>
            asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : type.IsInstanceOfType(asset) ? asset : null;

        internal static string FindFile(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        internal static void Clear() => cache.Clear();
    }

    /// <summary>Stands in for prefabs: inactive template objects whose serialized object fields hold child placeholders.</summary>
    internal static class Placeholders
    {
        // Arrays: 3 entries (three fight cells a side, three gold cubes); lists: 6 (the result rows of up to six items).
        const int MaxDepth = 4, ArraySize = 3, ListSize = 6;
        /// <summary>Resources/Prefabs.txt, read once, each line split into its parts.</summary>
        static string[][] prefabLines;

        internal static GameObject Create(string path)
        {
            string name = Path.GetFileName(path);
            var go = new GameObject(name, true) { placeholder = true };
            Type type = typeof(Placeholders).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
            if (type != null) go.AddComponent(type);
            foreach (string[] w in prefabLines ??= File.ReadAllLines(Resources.FindFile("Prefabs")).Select(l => l.Split(' ')).ToArray())
                if (w[0] == name || w[0].StartsWith(name + "/"))
                    foreach (string part in w.Skip(1)) Give(w[0] == name ? go : go.transform.Find(w[0].Substring(name.Length + 1)).gameObject, part);
            return go;
        }

        /// <summary>What a prefab gives an object beyond its scripts' fields (Resources/Prefabs.txt: the object, by prefab name
        /// and child path, then each part): a component (Type) or a value (Type.member=value; GameObject.layer=n).</summary>
        static void Give(GameObject go, string part)
        {
            string[] kv = part.Split('='), tm = kv[0].Split('.');
            Type type = tm[0] == "GameObject" ? typeof(GameObject) : typeof(Placeholders).Assembly.GetTypes().First(t => t.Name == tm[0] && typeof(Component).IsAssignableFrom(t));
            object target = type == typeof(GameObject) ? go : go.GetComponent(type);
            if (kv.Length < 2) return;
            MemberInfo m = type.GetMember(tm[1])[0];
            Type mt = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
            float[] n = mt == typeof(Vector3) ? kv[1].Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray() : null;
            object value = n != null ? new Vector3(n[0], n[1], n[2]) : Convert.ChangeType(kv[1], mt, CultureInfo.InvariantCulture);
            if (m is FieldInfo fi) fi.SetValue(target, value); else ((PropertyInfo)m).SetValue(target, value);
        }

        /// <summary>Fills a component's empty serialized GameObject/Component fields with child placeholders (an Animation on its own object),
        /// TextAsset fields from Resources/&lt;field&gt;.*.</summary>
        internal static void Fill(Component c, int depth)
        {
            foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
            {
                object cur = f.GetValue(c);
                if (f.IsDefined(typeof(HideInInspector)) || cur != null && (cur is Object o ? o : cur is not IList { Count: 0 })) continue;
                Type t = f.FieldType;
                if (t == typeof(TextAsset))
                {
                    string file = Resources.FindFile(f.Name);
                    if (file != null) f.SetValue(c, new TextAsset(File.ReadAllBytes(file)) { name = f.Name });
                    continue;
                }
                if (depth >= MaxDepth) continue;
                if (t.IsArray && Usable(t.GetElementType()))
                {
                    var arr = Array.CreateInstance(t.GetElementType(), ArraySize);
                    for (int i = 0; i < ArraySize; i++) arr.SetValue(Child(c, f.Name + i, t.GetElementType(), depth), i);
                    f.SetValue(c, arr);
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Usable(t.GetGenericArguments()[0]))
                {
                    var list = (IList)(cur ?? Activator.CreateInstance(t));
                    for (int i = 0; i < ListSize; i++) list.Add(Child(c, f.Name + i, t.GetGenericArguments()[0], depth));
                    f.SetValue(c, list);
                }
                else if (t == typeof(Animation)) f.SetValue(c, c.gameObject.GetComponent(t)); // a legacy Animation sits on the object it animates, with its receivers
                else if (Usable(t)) f.SetValue(c, Child(c, f.Name, t, depth));
            }
        }

        static bool Usable(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && (!t.IsAbstract || t == typeof(Transform));

        static Object Child(Component owner, string name, Type type, int depth)
        {
            GameObject parent = owner.gameObject;
            var go = new GameObject(name, true) { placeholder = true, placeholderDepth = depth + 1 };
            go.transform.Link(parent.transform);
            PlayerLoop.SetAsset(go, parent.isAsset);
            if (type == typeof(GameObject)) return go;
            return go.GetComponent(type);
        }
    }
}
