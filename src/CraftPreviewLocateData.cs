/*
 * Supplies the preview root and model positions for each model key from a dictionary filled in the
 * inspector. It is reached through a static Instance that is set in Awake and cleared in
 * OnDestroy. An unknown key logs a warning and falls back to a default.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class CraftPreviewLocateData : SerializedMonoBehaviour
{
    [SerializeField]
    private Dictionary<string, LocateData> locateData = new Dictionary<string, LocateData>();
    /// <summary>
    /// The last instance to wake wins; destroying any instance clears it.
    /// </summary>
    public static CraftPreviewLocateData Instance;
    private LocatePosition defaultRootPosition = new LocatePosition(-16f, 247f, -483f);
    /// <summary>
    /// Stays null, so for an unknown key GetModelPosition returns null while GetRootPosition
    /// returns the fixed root default.
    /// </summary>
    private LocatePosition defaultModelPosition = null;
    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public LocatePosition GetRootPosition(string model)
    {
        if (!locateData.ContainsKey(model))
        {
            Debug.LogWarning("Invalid model: " + model);
            return defaultRootPosition;
        }

        return locateData[model].RootPosition;
    }

    public LocatePosition GetModelPosition(string model)
    {
        if (!locateData.ContainsKey(model))
        {
            Debug.LogWarning("Invalid model: " + model);
            return defaultModelPosition;
        }

        return locateData[model].ModelPosition;
    }
}

[System.Serializable]
public class LocateData
{
    public LocatePosition RootPosition;
    public LocatePosition ModelPosition;
}
