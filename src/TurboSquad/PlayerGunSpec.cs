/*
 * Serializable record of a gun spec name and its JSON-encoded data.
 */
namespace TurboSquad
{
    [System.Serializable]
    public class PlayerGunSpec
    {
        public string Name;
        public string JsonData;
    }
}
