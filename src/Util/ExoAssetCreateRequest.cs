using System.Collections;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Creates an asset named bundleName in a folder: an engine asset (a prefab) the host registered, or a new
    /// object read from the cached game data.
    /// </summary>
    public abstract class ExoAssetCreateRequest<T>
    {
        public T CreatedAsset { get; private set; }

        protected ExoAssetCreateRequest() { }

        /// <summary>Creates the asset at once, or on the next frame when isAsync.</summary>
        protected ExoAssetCreateRequest(string bundleName, string folder, bool isAsync)
        {
            if (isAsync) ExoAssetControl.Instance.StartCoroutine(CreateAssetAsync(bundleName, folder));
            else CreateAsset(bundleName, folder);
        }

        protected void CreateAsset(string bundleName, string folder)
        {
            CreatedAsset = typeof(Object).IsAssignableFrom(typeof(T))
                ? (T)(object)Resources.Load(folder + "/" + bundleName)
                : ExoAssetControl.Instance.LoadData<T>(folder, bundleName);
        }

        /// <summary>Creates the asset on the next frame.</summary>
        protected IEnumerator CreateAssetAsync(string bundleName, string folder)
        {
            yield return null;
            CreateAsset(bundleName, folder);
        }
    }
}
