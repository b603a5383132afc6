// Stand-in for Unity's AssetBundle: a JSON file {"assets":[asset,...]} (layout nodes become prefab templates).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly List<Object> assets = new List<Object>();

        internal AssetBundle(JsonData d)
        {
            var a = d["assets"];
            for (int i = 0; i < a.Count; i++) assets.Add(Layout.Asset(a[i], "asset" + i));
        }

        public Object mainAsset => assets.FirstOrDefault();
        public T[] LoadAllAssets<T>() where T : Object => assets.OfType<T>().ToArray();
        public Object[] LoadAllAssets(Type type) => assets.Where(type.IsInstanceOfType).ToArray();
        /// <summary>
        /// Unload(false) does nothing here, unlike Unity.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { if (unloadAllLoadedObjects) foreach (var a in assets) DestroyImmediate(a); }
    }
}
