/*
 * Shows a banner with an icon and two titles taken from a random entry of the game database's
 * cross banner list, and opens that entry's store link when tapped. The coroutine hides the
 * banner, waits a tenth of a second, fills it and shows it again.
 */
using UnityEngine;
using System.Collections;

public class CrossMainBannerController : MonoBehaviour
{   
    public UISprite icon;
    public UILabel titleLabel_1;
    public UILabel titleLabel_2;
    public UILabel titleLabel_3;


    private CrossMainBannerData crossMainBannerData = new CrossMainBannerData();

    private void Awake()
    {
        // Awake clears the field, so OnClickBanner reads a banner entry only after
        // UpdateCrossMainBannerRandom has picked one.
        crossMainBannerData = null;
    }

    public IEnumerator UpdateCrossMainBannerRandom()
    {
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(0.1f);

        crossMainBannerData = GameDataBase.GetInstance().crossMainBannerDatas[Random.Range(0, GameDataBase.GetInstance().crossMainBannerDatas.Count)];
        icon.spriteName = crossMainBannerData.iconName;
        titleLabel_1.text = crossMainBannerData.titleName_1;
        titleLabel_2.text = crossMainBannerData.titleName_2;
        gameObject.SetActive(true);
    }

    public void OnClickBanner()
    {
        Evledex4Unity.Instance.plusLog("CrossMainBannerController.OnClickBanner");

        Application.OpenURL(crossMainBannerData.market_google_url);
    }
}
