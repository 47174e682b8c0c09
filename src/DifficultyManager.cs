using UnityEngine;

/// <summary>
/// Keeps the chosen planet, which planets are unlocked (planet 0 always is) and the seconds
/// between meteors on each planet.
/// </summary>
public class DifficultyManager : MonoBehaviour
{
    public static DifficultyManager Instance;

    const string UNLOCKED_PLANETS = "unlocked_planets";

    /// <summary>
    /// Set by the planet buttons in the menu, 0 to 2.
    /// </summary>
    public int ChoosedPlanetNum;
    public bool[] UnlockedPlanets;
    public float[] AsteroidFrequencies = { 1.5f, 1f, 0.6f };

    public float CurAsteroidFrequency
    {
        get { return AsteroidFrequencies[ChoosedPlanetNum]; }
    }

    private void Awake()
    {
        Instance = this;

        UnlockedPlanets = PlayerPrefsX.GetBoolArray(UNLOCKED_PLANETS, false, AsteroidFrequencies.Length);
        UnlockedPlanets[0] = true;
    }

    public void UnlockPlanet(int num)
    {
        UnlockedPlanets[num] = true;
        PlayerPrefsX.SetBoolArray(UNLOCKED_PLANETS, UnlockedPlanets);
        GUIManager.Instance.RefreshPlanetButtons();
    }
}
