namespace Mech.Data
{
    public static class AttachmentLocalization
    {
        /// <summary>The part's description from the localization data ("desc_" + id), or empty.</summary>
        public static string GetDescLocalization(int attachmentId) =>
            Util.ExoAssetControl.Instance.LoadData<string>("localization", "desc_" + attachmentId) ?? string.Empty;
    }
}
