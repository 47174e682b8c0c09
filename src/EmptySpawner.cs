using System.Collections;
using UnityEngine;

/// <summary>
/// Puts ObjToSpawn on the planet's surface below itself, then frees its spawn point and goes back
/// to the pool.
/// </summary>
public class EmptySpawner : MonoBehaviour
{
    public SpawnPoint Spawn;
    public Transform ObjToSpawn;

    void OnSpawned()
    {
        StartCoroutine(SpawnOnSurface());
    }

    IEnumerator SpawnOnSurface()
    {
        // MeteorSpawner sets Spawn and ObjToSpawn after Spawn returns, so this acts a frame later.
        yield return null;
        Vector3 up = transform.position.normalized;
        // The planet is a sphere of diameter 1 scaled by Planet.Size.
        EZ_Pooling.EZ_PoolManager.Spawn(ObjToSpawn, up * Planet.Size / 2, Quaternion.FromToRotation(Vector3.up, up));
        MeteorSpawner.Instance.FreeSpawnPoint(Spawn);
        EZ_Pooling.EZ_PoolManager.Despawn(transform);
    }
}
