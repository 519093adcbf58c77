/*
 * Fills one help-item slot from a HelpItemData record. It hides the selection line and both
 * special icons, shows a level lock when the player is below the item's level, and writes the
 * count and price. It then turns on the icon that matches the item's prefName. Call
 * SetHelpItemData again to reuse the slot for another item.
 */
using UnityEngine;
using Assets.Scripts.Util;

public class HelpItemContainer : MonoBehaviour
{
    public HelpItemData helpItemData;

    public GameObject limitedBG;
    public GameObject selectedLine;

    public UILabel priceLabel;
	public UILabel itemCountLabel;
    public UILabel limitedLevelLabel;
    public UISprite priceIcon;

    public GameObject diableWindItem;
    public GameObject zoomItem;

    public void SetHelpItemData(HelpItemData helpItemData)
    {
        this.helpItemData = helpItemData;

        selectedLine.SetActive(false);
        diableWindItem.SetActive(false);
        zoomItem.SetActive(false);

        // The slot is locked only when the item needs a higher level than the user has. For
        // example, limitLevel 10 at level 9 shows "LV.10", while at level 10 it is unlocked.
        if (helpItemData.limitLevel > (int)Common.mainUserInfo.level)
        {
            limitedBG.SetActive(true);
            limitedLevelLabel.text = "LV." + helpItemData.limitLevel;
        }
        else
            limitedBG.SetActive(false);


        itemCountLabel.text = FMUtil.FormatComma(helpItemData.count);

		int price = 0;

		// Gold takes priority over dia when both are set. If both are 0, the price stays 0 and the
		// icon is hidden.
		if (helpItemData.gold > 0)
		{
            price = helpItemData.gold;
			priceIcon.spriteName = "coin";
		}
		else if (helpItemData.dia > 0)
		{
            price = helpItemData.dia;
			priceIcon.spriteName = "cash";
        }
        else
            priceIcon.gameObject.SetActive(false);

        priceLabel.text = FMUtil.FormatComma(price);

        switch (EnumUtil<HelpItemType>.Parse(helpItemData.prefName))
        {
            case HelpItemType.DiableWind:
                diableWindItem.SetActive(true);
                break;
            case HelpItemType.Zoom:
                zoomItem.SetActive(true);
                break;
            default:
                diableWindItem.SetActive(false);
                zoomItem.SetActive(false);
                break;
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
