/*
 * Turns the vertices of a mesh into numbered spawn points and runs two self-restarting coroutines
 * once the game starts. One drops a meteor at a random free point scaled out by distance. The
 * other places an EmptySpawner carrying the coin prefab. A point moves from freeSpawns to
 * busySpawns when taken and back again through FreeSpawnPoint. Game over stops both loops, and the
 * next game start begins them afresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct SpawnPoint
{
    public Vector3 pos;

    public SpawnPoint(Vector3 pos, bool isFree, int id)
    {
        this.pos = pos;
        this.id = id;
    }

    public int id;
}

public class MeteorSpawner : MonoBehaviour
{
    public static MeteorSpawner Instance;

    public Transform meteorPrefab;
    public Transform emptySpawner;

    public float distance = 20;
    public float timeBetweenSpawns = 1f;

    public List<Vector3> spawnMeshPoints = new List<Vector3>();

    public List<SpawnPoint> spawnStructPoints = new List<SpawnPoint>();

    [Range(0f, 1f)]
    public float FreePrecent;

    public List<SpawnPoint> freeSpawns = new List<SpawnPoint>();
    public List<SpawnPoint> busySpawns = new List<SpawnPoint>();

    public MeshFilter MF;
    Mesh SpawnMesh;

    public Transform coinPrefab;
    public float timeBetweenCoins = 5;

    private void Awake()
    {
        // Only the first spawner to wake becomes Instance.
        if (Instance == null)
            Instance = this;

        InitSpawnPoints();
    }

    private void Start()
    {
        EventManager.OnGameStart += OnGameStart;
        EventManager.OnGameOver += OnGameOver;
    }

    void OnGameOver()
    {
        StopAllCoroutines();
    }

    void OnGameStart()
    {
        StartCoroutine(SpawnMeteor());
        StartCoroutine(SpawnCoin());
    }

    IEnumerator SpawnMeteor()
    {
        // A meteor spawns only while the free points exceed FreePrecent of all points. With 100
        // points and 0.3, it needs at least 31 free, so meteors pause once 70 points are busy. The
        // wait below still runs either way.
        if (freeSpawns.Count > spawnStructPoints.Count * FreePrecent)
        {
            SpawnPoint spawn = GetSpawnPoint();
            Vector3 pos = spawn.pos * distance;
            Meteor obj = EZ_Pooling.EZ_PoolManager.Spawn(meteorPrefab, pos, Quaternion.identity).GetComponent<Meteor>();
            obj.Spawn = spawn;
        }
        // The delay is read again each round, so a difficulty change applies to the next spawn.
        // Each round starts a fresh copy of the coroutine instead of looping.
        yield return new WaitForSeconds(DifficultyManager.Instance.CurAsteroidFrequency);

        StartCoroutine(SpawnMeteor());
    }

    IEnumerator SpawnCoin()
    {
        // The coin loop has no free-share check. When nothing is free, it receives the id -1 point
        // at the origin.
        SpawnPoint _spawn = GetSpawnPoint();
        Vector3 pos = _spawn.pos * distance;
        EmptySpawner obj = EZ_Pooling.EZ_PoolManager.Spawn(emptySpawner, pos, Quaternion.identity).GetComponent<EmptySpawner>();
        obj.Spawn = _spawn;
        obj.ObjToSpawn = coinPrefab;

        yield return new WaitForSeconds(timeBetweenCoins + 0.1f);

        StartCoroutine(SpawnCoin());
    }

    private void InitSpawnPoints()
    {
        SpawnMesh = MF.mesh;
        // The vertices are used as they are, in the mesh's local space, as directions that get
        // multiplied by distance.
        SpawnMesh.GetVertices(spawnMeshPoints);

        for (int i = 0; i < spawnMeshPoints.Count; i++)
        {
            SpawnPoint point = new SpawnPoint(spawnMeshPoints[i], true, i);

            spawnStructPoints.Add(point);
            freeSpawns.Add(point);
        }
    }

    private SpawnPoint GetSpawnPoint()
    {
        if (freeSpawns.Count == 0)
        {
            print("There are no free spawn points!");
            // With no free point, a point at the origin with id -1 is returned and no list is
            // touched.
            return new SpawnPoint(Vector3.zero, false, -1);
        }

        // The integer overload of Random.Range excludes its upper bound, so any index in the list
        // can come up.
        int index = UnityEngine.Random.Range(0, freeSpawns.Count);

        SpawnPoint point = freeSpawns[index];
        freeSpawns.Remove(point);
        busySpawns.Add(point);

        return point;
    }

    public void FreeSpawnPoint(SpawnPoint SP)
    {
        // List.Remove compares SpawnPoint values field by field. Because every id is a distinct
        // vertex index, the exact point is removed even when two vertices share a position.
        busySpawns.Remove(SP);
        freeSpawns.Add(SP);
    }
}
