/*
 * Keeps the running score and a best score for each of three planets. A coroutine started on game
 * start turns scaled play time into points, saves a new best to PlayerPrefs as soon as it is
 * beaten and unlocks the next planet once its threshold from GUIManager is reached. On game over
 * the run's best is copied into the chosen planet's slot and reported to the leaderboard through
 * Social, whose backend is activated to Google Play Games before sign-in.
 */
using GooglePlayGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class ScoreManager : MonoBehaviour
{
    private const string BEST_SCORE_PREFIX = "best_score_";

    public string[] AndroidLeaderboards, IOSLeaderboards;

    public static int CurrentScore;
    /// <summary>
    /// Accumulates fractional points; per-frame increments such as 0.033 would be lost if added to
    /// the int directly.
    /// </summary>
    private static float curScore;
    /// <summary>
    /// Best for the planet in play, loaded in OnGameStart and copied back to that planet's slot in
    /// OnGameOver.
    /// </summary>
    public static int BestScore;
    public static int BestScore1, BestScore2, BestScore3;

    private void Awake()
    {
        // Missing keys default to 0, so a first launch starts every best at 0.
        BestScore1 = PlayerPrefs.GetInt(BEST_SCORE_PREFIX + 0, 0);
        BestScore2 = PlayerPrefs.GetInt(BEST_SCORE_PREFIX + 1, 0);
        BestScore3 = PlayerPrefs.GetInt(BEST_SCORE_PREFIX + 2, 0);
    }

    // Start is called before the first frame update
    void Start()
    {
        EventManager.OnGameStart += OnGameStart;
        EventManager.OnGameOver += OnGameOver;
        // A restart ends the run first, so its best is kept before the next run reads it.
        EventManager.OnRestart += OnGameOver;
        EventManager.OnRestart += OnGameStart;
        // Activation comes before Auth so Social calls go to Google Play Games.
        PlayGamesPlatform.Activate();
        Auth();
    }
    public void Auth()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                for (int i = 0; i < AndroidLeaderboards.Length; i++)
                {
                    int score = 0;
                    switch (i)
                    {
                        // Only the first three leaderboards get a stored best; any further index
                        // reports 0.
                        case 0:
                            score = BestScore1;
                            break;
                        case 1:
                            score = BestScore2;
                            break;
                        case 2:
                            score = BestScore3;
                            break;
                    }
                    Social.ReportScore(score, AndroidLeaderboards[i], (bool success1) => { });
                }
            }
            else
            {
                Debug.LogError("Can't login to Google Games");
            }
        });
    }

    private void OnGameOver()
    {
        // Stops the Scoring coroutine so the score freezes at its final value.
        StopAllCoroutines();

        switch (DifficultyManager.Instance.ChoosedPlanetNum)
        {
            case 0:
                BestScore1 = BestScore;
                break;
            case 1:
                BestScore2 = BestScore;
                break;
            case 2:
                BestScore3 = BestScore;
                break;
        }

        Social.ReportScore(BestScore, AndroidLeaderboards[DifficultyManager.Instance.ChoosedPlanetNum], (bool success) => { });
    }

    public static int GetBestScore(int num)
    {
        switch (num)
        {
            case 0:
                return BestScore1;
            case 1:
                return BestScore2;
            case 2:
                return BestScore3;
        }
        // Any planet number outside 0 to 2 reads as 0.
        return 0;
    }

    private void OnGameStart()
    {
        switch (DifficultyManager.Instance.ChoosedPlanetNum)
        {
            case 0:
                BestScore = BestScore1;
                break;
            case 1:
                BestScore = BestScore2;
                break;
            case 2:
                BestScore = BestScore3;
                break;
        }
        // Stops any previous Scoring so a restart never runs two counters at once.
        StopAllCoroutines();
        ResetScore();
        StartCoroutine(Scoring());
    }
    private void ResetScore()
    {
        CurrentScore = 0;
        curScore = 0;
    }
    private IEnumerator Scoring()
    {
        int curPlanetNum = DifficultyManager.Instance.ChoosedPlanetNum;
        while (true)
        {
            // Two points per second of scaled time, so at timeScale 1 a 10-second run scores 20,
            // and no points accrue while timeScale is 0.
            curScore += Time.deltaTime * 2f;
            CurrentScore = (int)curScore;
            // Only planets 0 and 1 have a next planet to unlock; the isUnlocked check keeps
            // UnlockPlanet from being called again on later frames.
            if (curPlanetNum < 2 && CurrentScore >= GUIManager.Instance.PlanetButtons[curPlanetNum + 1].scoreToOpen &&
                !GUIManager.Instance.PlanetButtons[curPlanetNum + 1].isUnlocked)
            {
                DifficultyManager.Instance.UnlockPlanet(curPlanetNum + 1);
            }
            if (CurrentScore > BestScore)
            {
                BestScore = CurrentScore;
                PlayerPrefs.SetInt(BEST_SCORE_PREFIX + DifficultyManager.Instance.ChoosedPlanetNum.ToString(), CurrentScore);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public void OpenLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}
