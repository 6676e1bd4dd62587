/*
 * Ticks up to 512 IManagedUpdate objects from a single Update, holding them in a fixed array of
 * slots. Schedule places an update in the next free slot, scanning round-robin from a cursor, and
 * records the slot under its UpdateEntityID so that DeSchedule can clear it. Awake must run before
 * either method, since it allocates the array and sets the static Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileUpdateManager : MonoBehaviour {
    public static ProjectileUpdateManager Instance;

    private IManagedUpdate[] managedUpdates;
    private int updateLength = 512;
    /// <summary>
    /// Maps each UpdateEntityID to its slot; an entry is overwritten when the ID is scheduled again
    /// and is never removed.
    /// </summary>
    private Dictionary<int, int> updateEntityIndex = new Dictionary<int, int>();
    private int currentIndex;
    private int failedCount;
    private int maxFailedCount;

    void Awake()
    {
        Instance = this;
        managedUpdates = new IManagedUpdate[updateLength];
        maxFailedCount = updateLength - 1;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Update()
    {
        for (int i = 0; i < updateLength; i++)
        {
            if (managedUpdates[i] != null)
            {
                managedUpdates[i].ManagedUpdate(Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Example: with currentIndex 510 and slots 510 and 511 both taken, Schedule tries 510, then
    /// 511, then wraps to 0; on success the cursor moves one past the chosen slot.
    /// </summary>
    public void Schedule(IManagedUpdate update)
    {
        if (managedUpdates[currentIndex] == null)
        {
            managedUpdates[currentIndex] = update;
            updateEntityIndex[update.UpdateEntityID] = currentIndex;
            failedCount = 0;
        }
        else
        {
            failedCount++;
            // Gives up after updateLength - 1 consecutive occupied slots, and the update is then
            // never scheduled; the next schedule counts afresh.
            if (failedCount >= maxFailedCount)
            {
                Debug.LogError("Out of managed update pool, increase updateLength to solve this.");
                failedCount = 0;
                return;
            }
            UpdateIndex();
            Schedule(update);
        }
        
        UpdateIndex();
    }

    public void DeSchedule(IManagedUpdate update)
    {
        if (update == null) return;
        // The ID must have been scheduled before, because a missing key makes the dictionary
        // lookup throw.
        managedUpdates[updateEntityIndex[update.UpdateEntityID]] = null;
    }

    void UpdateIndex()
    {
        currentIndex++;
        if (currentIndex >= updateLength)
        {
            currentIndex = 0;
        }
    }
}
