using TurboSquad;

namespace Util
{
    /// <summary>A new craft requirement read from the game data, or null for an unknown id.</summary>
    public class CraftRecipeDataAssetCreateRequest : ExoAssetCreateRequest<CraftRequirement>
    {
        public CraftRecipeDataAssetCreateRequest(int dataId, bool isAsync = false) : base(Constants.Asset.CraftRequirementPrefix + dataId, Constants.Asset.CraftRequirementFolder, isAsync) { }
    }
}
