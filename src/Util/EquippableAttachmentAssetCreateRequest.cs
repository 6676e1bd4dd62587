using UnityEngine;

namespace Util
{
    public class EquippableAttachmentAssetCreateRequest : ExoAssetCreateRequest<GameObject>
    {
        #region Public methods
        /// <summary>
        /// Sets up a GameObject asset request
        /// </summary>
        /// <param name="bundleName">Name of the bundle holding the asset</param>
        /// <param name="isAsync">Whether the asset is created in a coroutine</param>
        public EquippableAttachmentAssetCreateRequest(string bundleName, bool isAsync = true) : base()
        {
            if (isAsync)
            {
                // The coroutine belongs to ExoAssetControl.Instance, so it stops if that object is
                // disabled or destroyed.
                ExoAssetControl.Instance.StartCoroutine(CreateAssetAsync(bundleName, "attachments"));
            }
            else
            {
                // Same arguments as the async branch, but run before the constructor returns.
                CreateAsset(bundleName, "attachments");
            }
        }
        #endregion
    }
}
