using TurboSquad;

namespace Util
{
    /// <summary>A new part read from the game data, or null for an unknown id.</summary>
    public class EquippableAttachmentDataAssetCreateRequest : ExoAssetCreateRequest<Mech.Data.EquippableAttachment>
    {
        public EquippableAttachmentDataAssetCreateRequest(int id, bool isAsync = false) : base(Constants.Asset.AttachmentPrefix + id, Constants.Asset.AttachmentDataFolder, isAsync) { }
    }
}
