using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Game-wide state that lives across scenes.
/// </summary>
public class GameManager : MonoBehaviour
{
    public const int DEAD_ROOM = 0;

    private static GameManager _instance;

    public static GameManager Instance
    {
        get
        {
            // A GameManager already in the scene is reused without being marked DontDestroyOnLoad.
            // Only one created here survives scene loads.
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
                if (_instance == null)
                {
                    GameObject container = new GameObject("GameManager");
                    _instance = container.AddComponent<GameManager>();
                    DontDestroyOnLoad(container);
                }
            }

            return _instance;
        }
    }

    public GamePlayMode gamePlayMode = GamePlayMode.Size;

    // Multi battle: the entry fee paid at the start and the prize paid on a win.
    public int multiStartNeedPrice;
    public int multiWinPrice;

    public int showedInterstitialAdCount;
    public bool isFirstShowMoreGame;

    public bool isBillingInitialize;
    public bool isPurchasing;

    public string crossPromotionBannerImage_url = string.Empty;
    public string crossPromotionBannerLink_url = string.Empty;
    public bool crossPromotionBannerShowed = true;
    public Texture2D crossPromotionBannerImage;

    public LanguageType defaultLanguage
    {
        get { return Common.GetSystemLanguage(); }
    }

    /// <summary>
    /// The entry fee of a multi battle: half of its prize.
    /// </summary>
    public int GetMultiPlayBettingPrice(int multiIndex)
    {
        // Integer division rounds down, so a prize of 101 gives an entry fee of 50. The result is
        // also stored in multiStartNeedPrice.
        multiStartNeedPrice = Common.multiPrize[multiIndex] / 2;
        return multiStartNeedPrice;
    }

    /// <summary>
    /// The prize of a multi battle less the rental fee.
    /// </summary>
    public void MultiWinPrice(int multiIndex)
    {
        // Only the fee is truncated before it is subtracted. A prize of 999 at a rate of 0.15
        // loses (int)149.85 = 149 and pays 850.
        multiWinPrice = Common.multiPrize[multiIndex] - (int)(Common.multiPrize[multiIndex] * Common.multiPrizeRentalFee[multiIndex]);
    }

    public void OnBillingInitialize()
    {
        VelrovoIABManager.Instance.Initialize();
        isBillingInitialize = true;
    }

    /// <summary>
    /// Starts the game again from the intro (e.g. after a language change).
    /// </summary>
    public void GameRestart()
    {
        // Data is reset before the intro scene loads, so the intro starts from fresh state.
        GameDataBase.GetInstance().Initialize();
        SceneManager.LoadScene("0_Intro");
    }
}
