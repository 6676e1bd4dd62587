using System;
using UnityEngine;

/// <summary>The store's purchases: PurchaseSeccessEvent tells the open panels that a purchase has finished.</summary>
public class IAPController : MonoBehaviour
{
    public static IAPController Instance;

    public event Action<bool> PurchaseSeccessEvent;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }
}
