using System;

/// <summary>
/// The game's events. The managers subscribe in Awake or Start, and the GUI buttons and the car
/// raise them.
/// </summary>
public static class EventManager
{
    public static event Action OnGameStart, OnGameOver, OnDeath, OnRestart, OnSecondChance;

    public static void GameStart() => OnGameStart?.Invoke();
    public static void GameOver() => OnGameOver?.Invoke();
    public static void Death() => OnDeath?.Invoke();
    public static void Restart() => OnRestart?.Invoke();
    public static void SecondChance() => OnSecondChance?.Invoke();
}
