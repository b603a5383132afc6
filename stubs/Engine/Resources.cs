// Stand-in for Unity's Resources: loads <dataPath>/Resources/<path>.json|.png|.jpg as assets.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static Resources() { Engine.ResetHooks += cache.Clear; }

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var o) && o != null) return o;
            var f = Path.Combine(Application.dataPath, "Resources", path);
            var name = Path.GetFileName(path);
            if (File.Exists(f + ".json")) o = Layout.Asset(JsonMapper.ToObject(File.ReadAllText(f + ".json")), name);
            else if (File.Exists(f + ".png") || File.Exists(f + ".jpg")) o = Layout.Texture(name, 2, 2);
            else return null;
            return cache[path] = o;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static Object Load(string path, Type type) { var o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
        /// <summary>
        /// Nothing is unloaded and the operation is already finished, whereas Unity frees
        /// unreferenced assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }
}
