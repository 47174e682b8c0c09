/*
 * Runs the skin shop. It loads the chosen skin, the crystal balance and the bought flags from
 * PlayerPrefs. It slides a preview carousel with DOTween and switches one button between Select
 * and Buy for the skin on show. choosedSkinNum is the skin in use, which is saved and handed to
 * GameManager as the car prefab; curSkinInPreviewNum is only the skin displayed. Tweens call
 * SetUpdate(true) so they run on unscaled time and still move while the game is paused.
 */
using UnityEngine;
using DG.Tweening;
using DG;
using UnityEngine.UI;
using TMPro;

public class ShopManager : MonoBehaviour
{
    public static ShopManager Instance;

    /// <summary>
    /// These are PlayerPrefs keys, and renaming one stops saved values from being found.
    /// </summary>
    const string CHOOSED_SKIN = "choosed_test";
    const string COINS = "coins";
    const string BOUGHT_SKINS = "bought_skins";

    int crystals;
    public RectTransform SkinContainer;
    public RectTransform SelectBtn;
    public RectTransform PlayButton;
    public GameObject PriceImage;
    public TMP_Text PriceText;
    public TMP_Text SelectButtonText;

    public int ChoosedSkinNum
    {
        get { return choosedSkinNum; }
        set
        {
            // Setting the same value returns early and leaves curSkin untouched. This is why Awake
            // also assigns curSkin directly, since the field already starts at 0.
            if (value == choosedSkinNum) return;
            choosedSkinNum = value;
            curSkin = Skins[value];
        }
    }

    public bool[] BoughtSkins;

    public int Crystals
    {
        get { return crystals; }
        set
        {
            // A negative balance is silently ignored. BuySkin checks the cost before subtracting.
            if (value < 0)
                return;
            crystals = value;
            GUIManager.Instance.ChangeCrystals(value.ToString());
            PlayerPrefs.SetInt(COINS, value);
        }
    }

    public Skin[] Skins;
    public GameObject[] SkinPreviews;

    int choosedSkinNum;

    Skin curSkin;
    int curSkinInPreviewNum;
    Skin curPreviewSkin;


    public UnityEngine.UI.Button[] SwapBtns;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        ChoosedSkinNum = PlayerPrefs.GetInt(CHOOSED_SKIN, 0);

        curSkin = Skins[ChoosedSkinNum];
        curSkinInPreviewNum = ChoosedSkinNum;

        curPreviewSkin = curSkin;

        // Missing saved flags default to false, and index 0 is forced true so the first skin is
        // always owned.
        BoughtSkins = PlayerPrefsX.GetBoolArray(BOUGHT_SKINS, false, Skins.Length);
        BoughtSkins[0] = true;

        for (int i = 0; i < Skins.Length; i++)
            Skins[i].IsUnlocked = BoughtSkins[i];

        // ChangeSkin shows the matching preview, and ChooseSkin passes that skin's prefab to
        // GameManager.
        ChangeSkin(choosedSkinNum);
        ChooseSkin(choosedSkinNum);

        EventManager.OnGameOver += EventManager_OnGameOver;

    }

    bool selectFlag;
    private void EventManager_OnGameOver()
    {
        selectFlag = false;
    }

    private void Start()
    {
        Crystals = PlayerPrefs.GetInt(COINS, 0);

        for (int i = 0; i < Skins.Length; i++)
            Skins[i].Prevew = SkinPreviews[i];
    }

    void TurnBtns(bool flag)
    {
        // Disabling the Button components blocks further swaps mid-slide. The slide callback turns
        // them back on.
        for (int i = 0; i < SwapBtns.Length; i++)
            SwapBtns[i].enabled = flag;
    }

    public void Swap(bool dir) //true - right, false - left
    {
        SwapSkin(dir, false);
    }

    public void UpdateSelectButton()
    {
        if (curPreviewSkin.IsUnlocked)
        {
            PriceImage.SetActive(false);
            SelectButtonText.text = "Select";
        }
        else
        {
            PriceImage.SetActive(true);
            SelectButtonText.text = "Buy";
            PriceText.text = curPreviewSkin.Cost.ToString();
        }
    }



    public void SwapSkin(bool dir, bool chooseSkin = false, int skinNum = -1)
    {
        if (!chooseSkin)
        {
            if (dir && curSkinInPreviewNum == Skins.Length - 1)
                return;
            else if (!dir && curSkinInPreviewNum == 0)
                return;
        }

        // When browsing, the preview index steps by one, for example from 2 to 3 when dir is true.
        // With chooseSkin, skinNum is used directly and dir only sets the slide direction.
        int _nextSkinNum = chooseSkin ? skinNum : Mathf.Clamp(dir ? (curSkinInPreviewNum += 1) : (curSkinInPreviewNum -= 1), 0, Skins.Length - 1);
        Skin _nextSkin = Skins[_nextSkinNum];

        curSkinInPreviewNum = _nextSkinNum;

        if (!chooseSkin)
        {
            if (_nextSkin.IsUnlocked)
            {
                // The button pops out for 0.3 s and comes back relabelled; the lambda captures
                // _nextSkin for the price.
                Sequence seq = DOTween.Sequence();
                seq.SetUpdate(true);
                seq.AppendCallback(() =>
                GUIManager.Instance.PopElement(false, 0.3f, SelectBtn));
                seq.AppendInterval(0.3f);
                seq.AppendCallback(() =>
                {
                    GUIManager.Instance.PopElement(true, 0.3f, SelectBtn);

                    PriceImage.SetActive(false);
                    SelectButtonText.text = "Select";
                });
            }
            else
            {
                Sequence seq = DOTween.Sequence();
                seq.SetUpdate(true);
                seq.AppendCallback(() =>
                 GUIManager.Instance.PopElement(false, 0.3f, SelectBtn));
                seq.AppendInterval(0.3f);
                seq.AppendCallback(() =>
                {
                    GUIManager.Instance.PopElement(true, 0.3f, SelectBtn);

                    PriceImage.SetActive(true);
                    SelectButtonText.text = "Buy";
                    PriceText.text = _nextSkin.Cost.ToString();
                });
            }
        }

        print(curSkinInPreviewNum);
        TurnBtns(false);
        Sequence s = DOTween.Sequence();
        s.SetUpdate(true);
        s.SetEase(Ease.Linear);

        // The container slides 1.1 screen widths away from dir and jumps to the opposite side. It
        // then slides back to 0, so the preview changes while off screen. At a width of 1000 with
        // dir true, it goes to -1100, jumps to +1100, then returns to 0.
        s.Append(SkinContainer.DOAnchorPosX(dir ? -Screen.width * 1.1f : Screen.width * 1.1f, 0.5f));

        s.AppendCallback(() =>
        {
            SkinContainer.anchoredPosition = new Vector2(Screen.width * 1.1f * (dir ? 1 : -1), SkinContainer.anchoredPosition.y);
            TurnBtns(true);
            ChangeSkin(_nextSkinNum);
        }).OnComplete(() =>
         SkinContainer.DOAnchorPosX(0, 0.5f).SetUpdate(true));
    }

    private void ChangeSkin(int num)
    {
        Skin _nextSkin = Skins[num];

        print(_nextSkin.IsUnlocked);

        for (int i = 0; i < Skins.Length; i++)
        {
            if (num == i)
            {
                SkinPreviews[i].SetActive(true);
            }
            else
            {
                SkinPreviews[i].SetActive(false);
            }
        }
    }

    public void BackButton()
    {
        // Browsing away and backing out slides the carousel to the skin in use, always in the
        // rightward direction.
        if (choosedSkinNum != curSkinInPreviewNum)
            SwapSkin(true, true, choosedSkinNum);
    }

    public void ChooseSkin(int num)
    {
        ChoosedSkinNum = num;
        PlayerPrefs.SetInt(CHOOSED_SKIN, ChoosedSkinNum);
        curSkin = Skins[num];
        GameManager.Instance.CarPrefab = curSkin.Prefab;
    }

    public void BuySkin(int num)
    {
        Skin skin = Skins[num];

        if (Crystals >= skin.Cost)
        {
            // Going through the Crystals setter also refreshes the GUI and saves the balance.
            Crystals -= skin.Cost;

            skin.IsUnlocked = true;

            Sequence s = DOTween.Sequence();
            s.SetUpdate(true);
            s.AppendCallback(() =>
            GUIManager.Instance.PopElement(false, 0.3f, SelectBtn));
            s.AppendInterval(0.3f);
            s.AppendCallback(() =>
            {
                GUIManager.Instance.PopElement(true, 0.3f, SelectBtn);

                PriceImage.SetActive(false);
                // The ownership flag is saved inside the delayed callback, 0.3 s after the
                // crystals are spent, using the preview index at that moment.
                BoughtSkins[curSkinInPreviewNum] = true;
                PlayerPrefsX.SetBoolArray(BOUGHT_SKINS, BoughtSkins);
                Skins[curSkinInPreviewNum].IsUnlocked = true;

                SelectButtonText.text = "Select";
            });

            AudioManager.Instance.PlaySound(AudioManager.Instance.BuySkin, true);
        }
        else
        {
            Sequence s = DOTween.Sequence();
            s.SetUpdate(true);

            // The crystal counter flashes red and then back to white over 0.6 s.
            s.Append(GUIManager.Instance.Crystals.DOColor(Color.red, 0.3f).SetUpdate(true));
            s.Append(GUIManager.Instance.Crystals.DOColor(Color.white, 0.3f).SetUpdate(true));

            AudioManager.Instance.PlaySound(AudioManager.Instance.Nope, true);
        }
    }

    public void SelectButton()
    {
        // An owned skin is chosen and the game starts through GUIManager; otherwise the same
        // button tries to buy it.
        if (Skins[curSkinInPreviewNum].IsUnlocked)
        {
            ChooseSkin(curSkinInPreviewNum);

            GUIManager.Instance.StartButton();

            if (selectFlag)
                return;
            selectFlag = true;
        }
        else
        {
            BuySkin(curSkinInPreviewNum);
        }
    }
}
