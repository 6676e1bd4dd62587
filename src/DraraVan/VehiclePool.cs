using Mech.Data;
using TurboSquad;
using Util;

namespace DraraVan
{
    /// <summary>A template of every vehicle model of the data (VehiclePool.Instance.Pool[vehicle.Model]).</summary>
    public class VehiclePool : ModelPool
    {
        public static VehiclePool Instance { get; } = new VehiclePool();

        public void Init() =>
            Fill<MechVehicle>(Constants.Asset.VehicleFolder, data => data.Model, model => new VehicleAssetCreateRequest(model, false).CreatedAsset);
    }
}
