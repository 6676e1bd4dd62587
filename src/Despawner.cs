/*
 * Returns this object to a named PathologicalGames pool once DespawnDelay seconds of unpaused time
 * have passed since it was last enabled. OnEnable resets the timer so that a pooled object counts
 * from zero each time it is reused.
 */
using PathologicalGames;
using UnityEngine;

public class Despawner : MonoBehaviour {
    public string PoolName = "FX";
    public float DespawnDelay;
    public bool IsPaused;
    public bool ResetParent;
    private float timePassthrough;
    private bool isDespawned;

    public void OnEnable() {
        timePassthrough = 0f;
        isDespawned = false;
    }

    private void Update() {
        if (!IsPaused) {
            timePassthrough += Time.deltaTime;
        }

        // isDespawned stops Despawn from running again on later frames; Despawn sets it even when
        // the pool is missing, so there is no retry.
        if (!isDespawned && timePassthrough >= DespawnDelay) {
            Despawn();
        }
    }

    public void Despawn() {
        if (PoolManager.Pools.ContainsKey(PoolName)) {
            if (ResetParent) {
                PoolManager.Pools[PoolName].Despawn(transform, null);
            }
            else {
                PoolManager.Pools[PoolName].Despawn(transform);
            }
        }
        isDespawned = true;
    }
}
