// Stand-in for Photon PUN's PhotonView, PhotonAnimatorView and Photon.MonoBehaviour / Photon.PunBehaviour.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static int nextId = 1001;

    /// <summary>Set in the scene for placed views; a view without one (or with a taken one) gets a fresh id in Awake.</summary>
    public int viewID;

    /// <summary>The owning player's ID; 0 for an object of the room, which the master controls.</summary>
    public int ownerId;

    public object[] instantiationData { get; set; }

    public bool isMine => ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient);

    internal static int FreeId()
    {
        while (Find(nextId) != null) nextId++;
        return nextId++;
    }

    public static PhotonView Find(int viewID) =>
        views.TryGetValue(viewID, out PhotonView view) && view != null ? view : null;

    void Awake()
    {
        PhotonView other = Find(viewID);
        if (viewID == 0 || (other != null && other != this)) viewID = FreeId();
        views[viewID] = this;
    }

    void OnDestroy()
    {
        if (Find(viewID) == this) views.Remove(viewID);
    }

    /// <summary>
    /// Calls, at once, the [PunRPC] method of that name whose parameters fit the arguments on each script of this
    /// object. Only this client exists, so every target reaches it.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        parameters = parameters ?? new object[0];
        bool found = false;
        foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
        {
            MethodInfo method = FindRpc(script.GetType(), methodName, parameters);
            if (method == null) continue;
            found = true;
            try
            {
                method.Invoke(script, parameters);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
        if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] that takes these arguments");
    }

    static MethodInfo FindRpc(System.Type type, string name, object[] args)
    {
        for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != name || !m.IsDefined(typeof(PunRPC), true)) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length) continue;
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                    fits = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                if (fits) return m;
            }
        }
        return null;
    }
}

public class PhotonAnimatorView : MonoBehaviour
{
    /// <summary>Drops the animator values queued for sending; none are queued without a network.</summary>
    public void ResetStreamQueue()
    {
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
        }
    }
}
