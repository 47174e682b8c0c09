/*
 * Drives one pooled meteor from spawn to impact. On spawn it resets its rigidbody, raycasts toward
 * the world origin to find the landing point, and detaches a projector holder there. A coroutine
 * then grows the projector marker as the meteor closes in. On any collision it reattaches the
 * holder, spawns the explosion object at the stored crater point, and despawns itself. Game over,
 * restart and second chance also despawn it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UsefulScripts;

public class Meteor : FauxGravityBody
{
    public LayerMask Mask;
    public Transform explosion;
    public Projector MeteorProjector;
    Transform ProjHolder;
    public SphereCollider sphereCol;
    public ParticleSystem trail;

    Rigidbody mRB;

    public float startOrthSize = 0.05f;
    public float endOrthSize = 0.5f;

    float startDst;
    float dst;
    float endDst;

    public SpawnPoint Spawn;

    void Awake()
    {
        EventManager.OnGameOver += OnGameOver;
        EventManager.OnRestart += OnGameOver;
        EventManager.OnSecondChance += OnGameOver;

        // startDst is fixed at 41, while endDst is how far the GameManager spawn point is from the
        // origin. These two distances bound the remap in ProjectorChanging.
        startDst = 41;
        endDst = GameManager.Instance.SpawnPoint.position.magnitude;

        mRB = GetComponent<Rigidbody>();

        ProjHolder = MeteorProjector.transform.parent;
    }

    void OnGameOver()
    {
        // A meteor still in flight frees its spawn point, as its crater would have.
        if (gameObject.activeSelf)
            MeteorSpawner.Instance.FreeSpawnPoint(Spawn);
        // The holder is reattached before every despawn so that it stays with the pooled meteor
        // and the next spawn can move it again.
        ProjHolder.transform.parent = transform;
        EZ_Pooling.EZ_PoolManager.Despawn(transform);
    }

    void OnSpawned()
    {
        mRB.velocity = Vector3.zero;
        mRB.rotation = Quaternion.identity;

        MeteorProjector.orthographicSize = startOrthSize;

        dst = startDst;

        StartCoroutine(ProjectorChanging());

        RaycastHit hit;
        // The ray runs from the meteor toward the origin, and only layers in Mask count. If it
        // misses, craterRot and craterPos keep whatever this pooled object stored on an earlier
        // spawn.
        if (Physics.Raycast(new Ray(transform.position, Vector3.zero - transform.position), out hit, Mathf.Infinity, Mask))
        {
            craterRot = Quaternion.FromToRotation(transform.up, hit.normal);
            craterPos = hit.point;
        }
        ProjHolder.rotation = craterRot;
        ProjHolder.position = craterPos;

        ProjHolder.transform.parent = null;
    }

    void OnDespawned()
    {
        StopAllCoroutines();
    }

    IEnumerator ProjectorChanging()
    {
        while (true)
        {
            dst = transform.position.magnitude;
            // Mathf.Lerp clamps its t, so the size stays between startOrthSize and endOrthSize
            // even when Remap overshoots. If endDst were 10, a distance of 41 maps to 1 and gives
            // 0.05, and 25.5 maps to 0.5 and gives 0.275.
            float normDst = Math.Remap(endDst, startDst, 0, 1, dst);
            MeteorProjector.orthographicSize = (Mathf.Lerp(startOrthSize, endOrthSize, 1 - normDst));
            yield return new WaitForEndOfFrame();
        }
    }

    Quaternion craterRot;
    Vector3 craterPos;

    private void OnCollisionEnter(Collision col)
    {
        ProjHolder.transform.parent = transform;
        Quaternion rot = Quaternion.LookRotation(transform.position.normalized);
        rot *= Quaternion.Euler(90, 0, 0);
        // The spawn point is handed to the Crater object rather than freed here.
        var obj = EZ_Pooling.EZ_PoolManager.Spawn(explosion, craterPos, rot).GetComponent<Crater>();
        obj.spawn = Spawn;
        obj.transform.rotation = craterRot;
        EZ_Pooling.EZ_PoolManager.Despawn(transform);
    }
}
