using Mech.Data;
using TurboSquad;
using Util;

namespace DraraVan
{
    /// <summary>A template of every part model of the data (AttachmentPool.Instance.Pool[attachment.Model]).</summary>
    public class AttachmentPool : ModelPool
    {
        public static AttachmentPool Instance { get; } = new AttachmentPool();

        public void Init() =>
            Fill<EquippableAttachment>(Constants.Asset.AttachmentDataFolder, data => data.Model, model => new EquippableAttachmentAssetCreateRequest(model, false).CreatedAsset);
    }
}
