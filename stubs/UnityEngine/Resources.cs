// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject. Resources.Load(path) reads the project's
// Resources/<path>.<ext>: text assets from .txt/.bytes, ScriptableObjects and prefabs from JSON of their serialized
// fields (.asset, .prefab), and a blank object of the asked type for art placeholders (.png, .mat, .ttf ...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets by path from a Resources folder, found by walking up from the working directory
    /// and then from the app base directory to the first folder that holds Game.slnx. Each hit is
    /// cached under its path and asked type until Forget clears the cache. Of the files whose names
    /// match the path, in name order, the first one whose extension maps to a kind and yields an
    /// object wins. Text becomes a TextAsset, prefab JSON is built through AssetFiles.ReadPrefab,
    /// and .asset JSON fills a new instance of the asked ScriptableObject type. A reference field
    /// in asset JSON holds another path, and that asset loads recursively through Load.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static string root;

        private static readonly Dictionary<string, Type> kinds = new Dictionary<string, Type>
        {
            { ".txt", typeof(TextAsset) }, { ".bytes", typeof(TextAsset) }, { ".json", typeof(TextAsset) }, { ".xml", typeof(TextAsset) },
            { ".csv", typeof(TextAsset) }, { ".asset", typeof(ScriptableObject) }, { ".prefab", typeof(GameObject) },
            { ".png", typeof(Texture2D) }, { ".jpg", typeof(Texture2D) }, { ".mat", typeof(Material) }, { ".shader", typeof(Shader) },
            { ".ttf", typeof(Font) }, { ".otf", typeof(Font) }, { ".wav", typeof(AudioClip) }, { ".ogg", typeof(AudioClip) },
            { ".mp3", typeof(AudioClip) }, { ".cubemap", typeof(Cubemap) }, { ".lightprobes", typeof(LightProbes) }
        };

        internal static string Root
        {
            get
            {
                if (root == null)
                {
                    foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    {
                        for (DirectoryInfo dir = new DirectoryInfo(start); dir != null && root == null; dir = dir.Parent)
                        {
                            if (File.Exists(Path.Combine(dir.FullName, "Game.slnx")))
                            {
                                root = Path.Combine(dir.FullName, "Resources");
                            }
                        }
                    }
                }
                return root;
            }
        }

        internal static void Forget()
        {
            cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            Object asset;
            if (cache.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            string directory = Path.Combine(Root ?? ".", Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            string baseName = Path.GetFileName(path);
            foreach (string file in Directory.GetFiles(directory).Where(f => Path.GetFileNameWithoutExtension(f) == baseName).OrderBy(f => f, StringComparer.Ordinal))
            {
                Type kind;
                if (!kinds.TryGetValue(Path.GetExtension(file).ToLowerInvariant(), out kind))
                {
                    continue;
                }
                asset = Read(file, kind, systemTypeInstance);
                if (asset != null)
                {
                    asset.name = baseName;
                    cache[key] = asset;
                    return asset;
                }
            }
            return null;
        }

        private static Object Read(string file, Type kind, Type wanted)
        {
            if (kind == typeof(TextAsset))
            {
                return wanted.IsAssignableFrom(kind) ? new TextAsset(File.ReadAllBytes(file)) : null;
            }
            if (kind == typeof(GameObject))
            {
                bool component = typeof(Component).IsAssignableFrom(wanted);
                if (!component && !wanted.IsAssignableFrom(kind))
                {
                    return null;
                }
                GameObject prefab = AssetFiles.ReadPrefab(JObject.Parse(File.ReadAllText(file)));
                return component ? prefab.GetComponent(wanted) : prefab;
            }
            if (kind == typeof(ScriptableObject) && typeof(ScriptableObject).IsAssignableFrom(wanted) && !wanted.IsAbstract)
            {
                ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(wanted, true);
                AssetFiles.Populate(instance, JObject.Parse(File.ReadAllText(file)));
                World.Invoke(instance, "Awake", null);
                World.Invoke(instance, "OnEnable", null);
                return instance;
            }
            // Art: a blank object of the type asked for (or of the file's own kind).
            Type type = wanted.IsAbstract || wanted == typeof(Object) || wanted.IsAssignableFrom(kind) ? kind : wanted;
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || !wanted.IsAssignableFrom(type))
            {
                return null;
            }
            // Art files give an empty object of the asked type or the file's type, with none of
            // the file's content, unlike Unity, which imports the asset. Only a texture from a PNG
            // gets a size, with its width and height read from the file header.
            Object blank = (Object)Activator.CreateInstance(type, true);
            if (blank is Texture texture)
            {
                AssetFiles.ReadImageSize(file, texture);
            }
            return blank;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded and the cache keeps every asset. The operation is already done
            // when it is returned, unlike Unity, where unreferenced assets are unloaded
            // asynchronously.
            return new AsyncOperation { isDone = true, progress = 1f };
        }

        /// <summary>
        /// Returns only cached assets and what World.FindObjects gives, unlike Unity, which lists
        /// every loaded object of the type, including assets that were not loaded through
        /// Resources.
        /// </summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            // Typed as asked, as in Unity, so callers may cast it to T[].
            Object[] found = cache.Values.Where(type.IsInstanceOfType).Concat(World.FindObjects(type)).Distinct().ToArray();
            Object[] result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset()
        {
            data = new byte[0];
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); }
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            World.Invoke(instance, "Awake", null);
            World.Invoke(instance, "OnEnable", null);
            return instance;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    // The asset file formats: JSON of serialized fields for ScriptableObjects and prefabs.
    internal static class AssetFiles
    {
        private class FieldsResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                List<JsonProperty> properties = new List<JsonProperty>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                        {
                            JsonProperty property = CreateProperty(field, memberSerialization);
                            property.Readable = true;
                            property.Writable = true;
                            properties.Add(property);
                        }
                    }
                }
                return properties;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                JsonContract contract = base.CreateContract(objectType);
                if (typeof(Object).IsAssignableFrom(objectType))
                {
                    contract.Converter = new ReferenceConverter();
                }
                return contract;
            }
        }

        // A reference to another asset is written as its Resources path.
        private class ReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
            public override bool CanWrite { get { return false; } }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return reader.TokenType == JsonToken.String ? Resources.Load((string)reader.Value, objectType) : null;
            }
        }

        private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        });

        internal static void Populate(object target, JObject json)
        {
            using (JsonReader reader = json.CreateReader())
            {
                serializer.Populate(reader, target);
            }
        }

        // A type by full name (or, for script names in asset files, by short name) in the loaded assemblies and
        // the assemblies they reference, which load on first need.
        internal static Type FindType(string name, bool shortName = true)
        {
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(name) ?? (shortName ? assembly.GetTypes().FirstOrDefault(t => t.Name == name) : null);
                    if (type != null)
                    {
                        return type;
                    }
                }
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                    {
                        try
                        {
                            Assembly.Load(reference);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return null;
        }

        // A prefab: {"name", "layer", "active", "position", "components": [{"type": ..., fields}], "children": [...]}.
        internal static GameObject ReadPrefab(JObject json)
        {
            World.CreatingAsset = true;
            try
            {
                return ReadNode(json);
            }
            finally
            {
                World.CreatingAsset = false;
            }
        }

        private static GameObject ReadNode(JObject json)
        {
            GameObject node = new GameObject((string)json["name"] ?? "prefab", true);
            node.layer = (int?)json["layer"] ?? 0;
            node.activeFlag = (bool?)json["active"] ?? true;
            if (json["position"] != null)
            {
                node.transform.localPosition = json["position"].ToObject<Vector3>(serializer);
            }
            foreach (JObject entry in (json["components"] as JArray ?? new JArray()).Cast<JObject>())
            {
                Type type = FindType((string)entry["type"]);
                Component component = type == typeof(Transform) ? node.transform : node.AddComponent(type);
                JObject fields = (JObject)entry.DeepClone();
                fields.Remove("type");
                Populate(component, fields);
            }
            foreach (JObject child in (json["children"] as JArray ?? new JArray()).Cast<JObject>())
            {
                ReadNode(child).transform.AttachTo(node.transform);
            }
            return node;
        }

        // A blank texture keeps the size of its placeholder image (a PNG's IHDR width and height).
        internal static void ReadImageSize(string file, Texture texture)
        {
            byte[] head = new byte[24];
            using (FileStream stream = File.OpenRead(file))
            {
                if (stream.Read(head, 0, 24) < 24 || head[1] != (byte)'P' || head[2] != (byte)'N' || head[3] != (byte)'G')
                {
                    return;
                }
            }
            texture.width = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
            texture.height = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
        }
    }
}
