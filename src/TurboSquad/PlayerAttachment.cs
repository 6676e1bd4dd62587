/*
 * Serializable record of an attachment data id and its JSON-encoded data.
 */
namespace TurboSquad
{
    [System.Serializable]
    public class PlayerAttachment
    {
        public int DataId;
        public string JsonData;
    }
}
