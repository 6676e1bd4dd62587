using TurboSquad;

namespace Util
{
    /// <summary>A new Item read from the game data, or null for an unknown id.</summary>
    public class ItemDataAssetCreateRequest : ExoAssetCreateRequest<Item>
    {
        public ItemDataAssetCreateRequest(int id, bool isAsync = false) : base(Constants.Asset.ItemPrefix + id, Constants.Asset.ItemFolder, isAsync) { }
    }
}
