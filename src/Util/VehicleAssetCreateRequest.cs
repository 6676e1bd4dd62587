using UnityEngine;

namespace Util
{
    public class VehicleAssetCreateRequest : ExoAssetCreateRequest<GameObject>
    {
        #region Public methods
        /// <summary>
        /// Sets up a GameObject asset request
        /// </summary>
        /// <param name="bundleName">Name of the bundle holding the asset</param>
        /// <param name="isAsync">Whether the asset is created in a coroutine</param>
        public VehicleAssetCreateRequest(string bundleName, bool isAsync = true) : base()
        {
            if (isAsync)
            {
                // The coroutine runs on ExoAssetControl.Instance, so this constructor returns
                // before the asset is ready.
                ExoAssetControl.Instance.StartCoroutine(CreateAssetAsync(bundleName, "vehicles"));
            }
            else
            {
                // CreateAsset runs before the constructor returns.
                CreateAsset(bundleName, "vehicles");
            }
        }

        #endregion
    }
}
