using UnityEngine;

/// <summary>
/// Brings the chosen car into play at SpawnPoint when a run starts and puts it away on game over.
/// Allows one second chance a run.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public Transform SpawnPoint;
    /// <summary>
    /// The chosen skin's car, set by ShopManager.ChooseSkin.
    /// </summary>
    public Transform CarPrefab;
    public bool CanUseSecondChance;

    Transform car;

    private void Awake()
    {
        Instance = this;

        EventManager.OnGameStart += OnGameStart;
        EventManager.OnRestart += OnRestart;
        EventManager.OnSecondChance += OnSecondChance;
        EventManager.OnGameOver += OnGameOver;
    }

    void OnGameStart()
    {
        CanUseSecondChance = true;
        car = EZ_Pooling.EZ_PoolManager.Spawn(CarPrefab, SpawnPoint.position, SpawnPoint.rotation);
    }

    void OnRestart()
    {
        CanUseSecondChance = true;
    }

    void OnSecondChance()
    {
        CanUseSecondChance = false;
    }

    void OnGameOver()
    {
        EZ_Pooling.EZ_PoolManager.Despawn(car);
    }
}
