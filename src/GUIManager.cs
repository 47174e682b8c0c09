/*
 * Drives the game's menu and camera presentation around the run lifecycle raised by EventManager.
 * Start subscribes handlers for start, game over, death, restart and second chance; each one
 * builds a DOTween sequence that moves the main camera, scales menu elements in or out and ramps
 * Time.timeScale. Game time is frozen at zero until a run begins, so every tween here runs on
 * unscaled time. The shared flags startFlag, shopFlag and isCameraBusy gate buttons and other code
 * while those animations play. Planet buttons show per-planet bests from ScoreManager and unlock
 * state from DifficultyManager.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GUIManager : MonoBehaviour
{

    private const string BEST_TEXT = "Best\n<size=75%>{0}</size>";
    private const string SCORE_TO_OPEN_TEXT = "<size=75%>Rich</size>\n<size=125%>{0}</size>\n<size=75%>On previous</size>";
    public static GUIManager Instance;

    public TMP_Text BestInMenu, CurInMenu;

    public Text CurrentScore, Crystals;

    public CanvasGroup DeathScreen, StartScreen;

    private Transform mainCam;

    [Space]
    [Header("Death Screen")]
    public RectTransform SecChanceBtn;
    public RectTransform RestartBtn, HomeBtn;

    public PlanetInterface[] PlanetButtons;
    [System.Serializable]
    public struct PlanetInterface
    {
        public Button btn;
        public GameObject blocker;
        public Transform InfoBubble, BestBubble;
        public TMP_Text BestText, ScoreToOpenText;
        public int scoreToOpen;
        public bool isUnlocked;
    }
    public Image[] Planets;
    public Image BGButton;
    public static bool isCameraBusy = true;

    public Transform SkinPreview;
    public TMP_Text[] ShareBest;

    /// <summary>
    /// Cleared by StartButton and set again at the end of OnGameStart's sequence, so a second press
    /// cannot start a run while one is starting.
    /// </summary>
    private bool startFlag = true;
    public Camera PreviewCam;

    public Transform[] MainMenuElements, ShopElements, DeathScreenElements;
    /// <summary>
    /// Cleared by GarageButton and set again by ShowMenu when its last element finishes scaling, so
    /// shop toggles cannot overlap.
    /// </summary>
    private bool shopFlag = true;
    private void Awake()
    {
        // Keeps the first instance registered; a later copy does not replace it.
        Instance = Instance ?? this;
        mainCam = Camera.main.transform;
        // Freezes gameplay until OnGameStart or OnRestart ramps timeScale back to 1; this is why
        // tweens use SetUpdate(true).
        Time.timeScale = 0;
    }
    // Start is called before the first frame update
    void Start()
    {
        CurrentScore.enabled = false;
        EventManager.OnGameStart += OnGameStart;
        EventManager.OnGameOver += OnGameOver;
        EventManager.OnDeath += OnDeath;
        EventManager.OnRestart += OnRestart;
        EventManager.OnSecondChance += OnRestart;
        RefreshPlanetButtons();
        // Must come before ShowMenu so the main menu starts from scale zero and pops up instead of
        // already being visible.
        SetStartValues();
        ShowMenu(MainMenuElements, true);
    }
    /// <summary>
    /// Starts element i at delay * i; with the default 0.05 and five elements the last starts at
    /// 0.2s and ends at 0.7s. Only the last element's completion resets shopFlag and, when Menu is
    /// true, hides the skin preview; an empty array creates no tween, so neither happens.
    /// </summary>
    private void ShowMenu(Transform[] objects, bool flag, float delay = 0.05f, bool Menu = false)
    {
        var seq = DOTween.Sequence().SetUpdate(true);
        for (int i = 0; i < objects.Length; i++)
        {
            if (i != objects.Length - 1)
                seq.Insert(delay * i, objects[i].DOScale(flag ? 1 : 0, .5f).SetEase(!flag ? Ease.InBack : Ease.OutBack));
            else
                seq.Insert(delay * i, objects[i].DOScale(flag ? 1 : 0, .5f).SetEase(!flag ? Ease.InBack : Ease.OutBack).OnComplete(() =>
                {
                    shopFlag = true;
                    if (Menu)
                        HidePreview(false);
                }));
        }
    }
    private void HidePreview(bool flag)
    {
        PreviewCam.gameObject.SetActive(flag);
        SkinPreview.gameObject.SetActive(flag);
    }
    public void PopElement(bool flag, float time = 0.8f, params Transform[] objects)
    {
        foreach (var item in objects)
        {
            item.DOScale(flag ? 1 : 0, time).SetUpdate(true).SetEase(!flag ? Ease.InBack : Ease.OutBack);
        }
    }
    private void SetStartValues()
    {
        // Iterates over copies of the structs, which is fine here because only referenced text
        // objects are changed.
        foreach (var PB in PlanetButtons)
        {
            if (PB.ScoreToOpenText != null)
            {
                PB.ScoreToOpenText.SetText(SCORE_TO_OPEN_TEXT, PB.scoreToOpen);
            }
        }
        foreach (var item in MainMenuElements)
        {
            item.localScale = Vector2.zero;
        }
        foreach (var item in ShopElements)
        {
            item.localScale = Vector2.zero;
        }
    }
    public void RefreshPlanetButtons()
    {
        for (int i = 0; i < PlanetButtons.Length; i++)
        {
            // PlanetInterface is a struct, so the copy must be written back for isUnlocked to
            // stick; ScoringS in ScoreManager reads that field.
            var tmp = PlanetButtons[i];
            // Assumes UnlockedPlanets has at least as many entries as PlanetButtons, and ShareBest
            // likewise in RefreshMenuScores.
            tmp.isUnlocked = DifficultyManager.Instance.UnlockedPlanets[i];
            PlanetButtons[i] = tmp;
            RefreshMenuScores(i);
            if (DifficultyManager.Instance.UnlockedPlanets[i])
            {
                tmp.blocker.SetActive(false);
            }
            else
            {
                tmp.blocker.SetActive(true);
            }

        }
    }

    void RefreshMenuScores(int num)
    {
        PlanetButtons[num].BestText.SetText(BEST_TEXT, ScoreManager.GetBestScore(num));
        ShareBest[num].SetText(BEST_TEXT, ScoreManager.GetBestScore(num));
    }

    void OnSecondChance()
    {
        ShowDeathMenu(false);
    }
    public void ChangeCrystals(string text)
    {
        Crystals.text = text;
    }
    void OnRestart()
    {
        // Stops the death sequence tagged in OnDeath so it cannot keep pushing timeScale toward 0
        // against the ramp below.
        transform.DOKill();
        ShowDeathMenu(false);
        var seq = DOTween.Sequence().SetUpdate(true);
        // The camera returns to z 0 over 2s while timeScale climbs back to 1 over the first
        // second; isCameraBusy clears only once the whole sequence ends.
        seq.Append(mainCam.DOLocalMoveZ(0, 2).SetEase(Ease.OutBack));
        seq.Join(DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 1, 1f))
            .SetEase(Ease.OutSine).SetUpdate(true).AppendCallback(() =>
        {
            isCameraBusy = false;
        });
    }
    private void OnDeath()
    {
        DeathScreen.interactable = true;
        isCameraBusy = true;
        // The camera pulls back to z -8 while timeScale drops to 0 within half a second, freezing
        // play behind the death menu. A restart or second chance kills it through this transform.
        var seq = DOTween.Sequence().SetUpdate(true).SetTarget(transform);
        ShowDeathMenu(true);
        seq.Append(mainCam.DOLocalMoveZ(-8, 1));
        seq.Join(DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 0, .5f));
    }
    private void OnGameOver()
    {
        HidePreview(true);
        CurrentScore.enabled = false;
        // Only the chosen planet's best can have changed during the run, so only its labels are
        // refreshed.
        RefreshMenuScores(DifficultyManager.Instance.ChoosedPlanetNum);
        var seq = DOTween.Sequence().SetUpdate(true);
        // Camera pulls to z -15, then over the next half second moves to z -10, x 1 and turns 90
        // degrees on Y; the death menu hides at 0.2s and the main menu and preview return at about
        // 1s.
        seq.Append(mainCam.DOLocalMoveZ(-15, .5f)).SetEase(Ease.Linear);
        seq.Append(mainCam.DOLocalMoveZ(-10, .5f));
        seq.Join(mainCam.DOLocalMoveX(1, .5f));
        seq.Join(mainCam.DOLocalRotate(Vector3.up * 90, .5f));
        seq.InsertCallback(0.2f, () =>
        {
            ShowDeathMenu(false);
        });
        seq.AppendCallback(() =>
        {
            ShowMenu(MainMenuElements, true);
            PopElement(true, .8f, SkinPreview);
        });
    }

    private void OnGameStart()
    {
        CurrentScore.enabled = true;
        var seq = DOTween.Sequence().SetUpdate(true);
        seq.AppendCallback(() =>
        {
            // Main menu elements leave 0.08s apart and the last one hides the skin preview on
            // completion.
            ShowMenu(MainMenuElements, false, .8f / 10f, true);
            ShowMenu(ShopElements, false);
            PopElement(false, .8f, SkinPreview);
        });
        // Timeline: 0.8s for menus to clear, 0.5s camera reset, 1s zoom to z 0, then the flags
        // reset and timeScale ramps to 1 over 1s, about 3.3s in total.
        seq.AppendInterval(0.8f);
        seq.Append(mainCam.DOLocalMoveX(0, .5f));
        seq.Join(mainCam.DOLocalMoveZ(-15, .5f));
        seq.Join(mainCam.DOLocalRotate(Vector3.zero, .5f));
        seq.Append(mainCam.DOLocalMoveZ(0, 1));
        seq.AppendCallback(() =>
        {
            isCameraBusy = false;
            startFlag = true;
        });
        seq.Append(DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 1, 1f).SetEase(Ease.OutSine));
    }
    private void ShowDeathMenu(bool flag)
    {
        if (flag)
            DeathScreenElements[0].gameObject.SetActive(GameManager.Instance.CanUseSecondChance);
        PopElement(flag, 0.3f, DeathScreenElements);
    }
    private void Update()
    {
        // Written every frame because ScoreManager updates CurrentScore from its own coroutine.
        CurrentScore.text = ScoreManager.CurrentScore.ToString();
    }
    public void ChoosePlanet(int num)
    {
        for (int i = 0; i < PlanetButtons.Length; i++)
        {
            if (i != num)
                PlanetButtons[i].BestBubble.DOScale(0, 0.3f).SetUpdate(true);
            else
                PlanetButtons[i].BestBubble.DOScale(1f, 0.3f).SetUpdate(true);
        }
    }
    public void ChoosePlanetBlocker(int num)
    {
        for (int i = 0; i < PlanetButtons.Length; i++)
        {
            if (PlanetButtons[i].InfoBubble == null)
                continue;
            if (i != num)
                PlanetButtons[i].InfoBubble.DOScale(0, 0.3f).SetUpdate(true);
            else
                PlanetButtons[i].InfoBubble.DOScale(1f, 0.3f).SetUpdate(true);
        }
        // Any num of 0 or below disables the background button; a negative num also hides every
        // info bubble.
        if (num > 0)
            BGButton.enabled = true;
        else
            BGButton.enabled = false;
    }
    private IEnumerator ShowCG(CanvasGroup CG, bool dir, float time)
    {
        float startAlpha = dir ? 0 : 1;
        float targetAlpha = dir ? 1 : 0;

        CG.interactable = dir;
        CG.blocksRaycasts = dir;

        if (time == 0)
        {
            CG.alpha = targetAlpha;
            yield break;
        }

        for (float t = 0f; t < 1;)
        {
            // t advances by the fraction of time elapsed; with time 0.5 at 60 fps that is about 30
            // frames. Lerp clamps, so the final step lands exactly on the target alpha.
            t += Time.unscaledDeltaTime * 1 / time;
            CG.alpha = Mathf.Lerp(startAlpha, targetAlpha, t);
            yield return new WaitForEndOfFrame();
        }
    }
    private void ShowCanvasGroup(bool flag = true, float time = 0, params CanvasGroup[] group)
    {
        foreach (var item in group)
        {
            StartCoroutine(ShowCG(item, flag, time));
        }
    }
    public void StartButton()
    {
        if (!startFlag)
            return;
        var seq = DOTween.Sequence().SetUpdate(true);
        // Hides the preview after MainMenuElements.Length * 0.64s, for five elements at 3.2s.
        seq.InsertCallback(MainMenuElements.Length * .8f * .8f, () => HidePreview(false));

        EventManager.GameStart();
        startFlag = false;
    }

    public void HomeButton()
    {
        EventManager.GameOver();
        // Blocks further death screen presses until OnDeath enables the group again; the same
        // holds in the two handlers below.
        DeathScreen.interactable = false;
    }
    public void RestartButton()
    {
        EventManager.Restart();
        DeathScreen.interactable = false;
    }
    public void SecondChanceButton()
    {
        EventManager.SecondChance();
        DeathScreen.interactable = false;
    }

    public void GarageButton(bool flag)
    {
        if (!shopFlag)
            return;
        shopFlag = false;
        // flag false opens the shop: the main menu leaves and shop elements enter at 1s. flag true
        // reverses it, bringing the main menu back at 0.8s.
        var Seq = DOTween.Sequence().SetUpdate(true);
        if (!flag)
        {
            Seq.AppendCallback(() => ShowMenu(MainMenuElements, flag));
            Seq.InsertCallback(1f, () => ShowMenu(ShopElements, !flag));
            ShopManager.Instance.UpdateSelectButton();
        }
        else
        {
            Seq.AppendCallback(() => ShowMenu(ShopElements, !flag));
            Seq.InsertCallback(.8f, () => ShowMenu(MainMenuElements, flag));
            ShopManager.Instance.BackButton();
        }
    }

    public void RateButton()
    {
        Application.OpenURL("market://details?id=com.example.planetchasers");
    }
}
