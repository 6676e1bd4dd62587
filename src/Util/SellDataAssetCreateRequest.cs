using TurboSquad;

namespace Util
{
    /// <summary>A new sell data read from the game data, or null for an unknown id.</summary>
    public class SellDataAssetCreateRequest : ExoAssetCreateRequest<Mech.Data.SellPartData>
    {
        public SellDataAssetCreateRequest(int vehicleId, bool isAsync = false) : base(Constants.Asset.SellPrefix + vehicleId, Constants.Asset.SellFolder, isAsync) { }
    }
}
