// Stand-in for Photon PUN's network: one local room that this client creates and joins as its master.
using System;
using ExitGames.Client.Photon;
using UnityEngine;

public enum PhotonTargets
{
    All,
    AllBuffered,
    AllBufferedViaServer
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonPlayer
{
    internal PhotonPlayer(int id)
    {
        ID = id;
    }

    public int ID { get; }
    public bool IsInactive { get; internal set; }
    public Hashtable CustomProperties { get; } = new Hashtable();

    /// <summary>Merges the properties in; a null value removes its key.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet) => CustomProperties.Merge(propertiesToSet);
}

public class Room
{
    internal Room(string name)
    {
        Name = name;
    }

    public string Name { get; }
    public int PlayerCount => PhotonNetwork.playerList.Length;
    public Hashtable CustomProperties { get; } = new Hashtable();

    /// <summary>Merges the properties in; a null value removes its key.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet) => CustomProperties.Merge(propertiesToSet);
}

public static class PhotonNetwork
{
    /// <summary>The room joined, or null (offline).</summary>
    public static Room room { get; private set; }
    public static bool inRoom => room != null;

    /// <summary>Always true: this client is the only one.</summary>
    public static bool isMasterClient => true;
    public static PhotonPlayer player { get; } = new PhotonPlayer(1);
    public static PhotonPlayer masterClient => player;
    public static PhotonPlayer[] playerList => new[] { player };

    /// <summary>The network clock in seconds: the engine's unscaled time.</summary>
    public static double time => Time.unscaledTime;

    /// <summary>Creates the one local room and joins it at once; false when already in it.</summary>
    public static bool CreateRoom(string roomName)
    {
        if (room != null) return false;
        room = new Room(roomName);
        return true;
    }

    /// <summary>Leaves the room at once; its properties go with it.</summary>
    public static bool LeaveRoom()
    {
        room = null;
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data) =>
        Spawn(prefabName, position, rotation, data, player.ID);

    /// <summary>As Instantiate, but the object belongs to the room (its views are owned by whoever is master).</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data) =>
        Spawn(prefabName, position, rotation, data, 0);

    /// <summary>Clones the prefab registered under that name; its views have their ids and data before Awake runs.</summary>
    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, int owner)
    {
        var prefab = EngineHost.GetAsset<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no prefab named " + prefabName);
            return null;
        }
        bool wasActive = prefab.activeSelf;
        prefab.SetActive(false);
        GameObject clone;
        try
        {
            clone = UnityEngine.Object.Instantiate(prefab, position, rotation);
        }
        finally
        {
            prefab.SetActive(wasActive);
        }
        foreach (PhotonView view in clone.GetComponentsInChildren<PhotonView>(true))
        {
            view.viewID = PhotonView.FreeId();
            view.ownerId = owner;
            view.instantiationData = data;
        }
        clone.SetActive(wasActive);
        return clone;
    }

    public static void Destroy(GameObject target) => UnityEngine.Object.Destroy(target);
}
