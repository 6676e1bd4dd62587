using TurboSquad;

namespace Util
{
    /// <summary>A new vehicle read from the game data, or null for an unknown id.</summary>
    public class VehicleDataAssetCreateRequest : ExoAssetCreateRequest<Mech.Data.MechVehicle>
    {
        public VehicleDataAssetCreateRequest(int vehicleId, bool isAsync = false) : base(Constants.Asset.VehiclePrefix + vehicleId, Constants.Asset.VehicleFolder, isAsync) { }
    }
}
