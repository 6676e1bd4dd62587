using System;
using System.Collections.Generic;
using UnityEngine;
using Util;
using Object = UnityEngine.Object;

namespace DraraVan
{
    /// <summary>
    /// Inactive templates of models, kept across scenes and keyed by model name; users clone a template and
    /// activate the clone.
    /// </summary>
    public abstract class ModelPool
    {
        public Dictionary<string, GameObject> Pool = new Dictionary<string, GameObject>();
        GameObject root;

        /// <summary>Makes a template for the model of every asset of a data bundle, from the prefab of that model.</summary>
        protected void Fill<T>(string dataBundle, Func<T, string> model, Func<string, GameObject> prefab)
        {
            Clear();
            foreach (string name in ExoAssetControl.Instance.AssetNames(dataBundle))
            {
                string m = model(ExoAssetControl.Instance.LoadData<T>(dataBundle, name));
                if (!Pool.ContainsKey(m)) Add(m, prefab(m));
            }
        }

        void Clear()
        {
            Pool.Clear();
            if (root != null) Object.Destroy(root);
            root = new GameObject(GetType().Name);
            root.SetActive(false);
            Object.DontDestroyOnLoad(root);
        }

        void Add(string model, GameObject prefab)
        {
            if (prefab == null)
            {
                Debug.LogWarning("No prefab for model " + model);
                return;
            }
            GameObject template = Object.Instantiate(prefab, root.transform);
            template.name = model;
            template.SetActive(false);
            Pool[model] = template;
        }
    }
}
