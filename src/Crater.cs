using System.Collections;
using UnityEngine;

/// <summary>
/// The mark a meteor leaves. After lifeTime it frees its spawn point and goes back to the pool.
/// </summary>
public class Crater : MonoBehaviour
{
    public SpawnPoint spawn;
    public float lifeTime = 3;

    void OnSpawned()
    {
        StartCoroutine(Fade());
    }

    IEnumerator Fade()
    {
        yield return new WaitForSeconds(lifeTime);
        // Meteor sets spawn after Spawn returns, so it is read only now.
        MeteorSpawner.Instance.FreeSpawnPoint(spawn);
        EZ_Pooling.EZ_PoolManager.Despawn(transform);
    }
}
