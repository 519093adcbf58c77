/*
 * Shows one shop item icon with its price, owned mark or level lock, and an equipped background.
 * SetItemIcon draws it from values the caller passes. ResetItemIcon works out owned and equipped
 * from Common.mainUserInfo for the given tab and index. It then runs the same display logic on the
 * itemData stored by an earlier SetItemIcon, so it must follow that call.
 */
using UnityEngine;

public class ItemIconContainer : MonoBehaviour
{
    public ItemData itemData;

    public GameObject selectedLine;
    public GameObject equipmentBG;

    public UISprite itemIconSprite;
    public UISprite kindOfBuySprite;

    public UILabel priceLabel;
    public UILabel ownedLabel;
    public UILabel limitedLevelLabel;

    public void SetItemIcon(ItemData itemData, bool isOwned = false, bool isEquipment = false)
    {
        this.itemData = itemData;
        // The GameObject is renamed to the item index, so the icon can be found by that index.
        name = itemData.index.ToString();
        itemIconSprite.spriteName = itemData.prefName;

        // At or above the level limit, the slot shows either the owned label or the price. Below
        // it, only "LV." plus the limit is shown, and ownership is ignored.
        if ((int)Common.mainUserInfo.level >= (int)itemData.limitLevel)
        {
            ownedLabel.gameObject.SetActive(isOwned);
            priceLabel.gameObject.SetActive(!isOwned);
            limitedLevelLabel.gameObject.SetActive(false);

            if (!isOwned)
            {
                // Gold is used whenever it is non-zero, otherwise dia. The child sprite of the
                // price label switches between the coin and cash icons. The "#,#" format groups
                // thousands, so 12000 shows as 12,000.
                if ((int)itemData.gold != 0)
                {
                    priceLabel.text = itemData.gold.ToString("#,#");
                    priceLabel.GetComponentInChildren<UISprite>().spriteName = "coin";
                }
                else
                {
                    priceLabel.text = itemData.dia.ToString("#,#");
                    priceLabel.GetComponentInChildren<UISprite>().spriteName = "cash";
                }
            }
        }
        else
        {
            ownedLabel.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(false);
            limitedLevelLabel.gameObject.SetActive(true);
            limitedLevelLabel.text = "LV."+ itemData.limitLevel;
        }

        equipmentBG.SetActive(isEquipment);
    }

    public void ResetItemIcon(MainMenuTab mainMenuTab, int itemIndex)
    {
        bool isOwned = false;
        bool isEquipment = false;

        if (mainMenuTab == MainMenuTab.Rifle)
        {
            // A durability or bullet count of -1 means not owned. Any value of 0 or more counts as
            // owned, so an item with zero bullets left is still owned.
            if (Common.mainUserInfo.riffleDurability[itemIndex] > -1)
                isOwned = true;

            if (Common.mainUserInfo.currentRiffleIndex == itemIndex)
                isEquipment = true;
        }
        else if (mainMenuTab == MainMenuTab.Bullet)
        {
            if (Common.mainUserInfo.bulletCount[itemIndex] > -1)
                isOwned = true;

            if (Common.mainUserInfo.currentBulletIndex == itemIndex)
                isEquipment = true;
        }
        else if (mainMenuTab == MainMenuTab.Gear)
        {
            // Gear ownership is a plain flag per index instead of a count.
            if (Common.mainUserInfo.arm[itemIndex])
                isOwned = true;

            if (Common.mainUserInfo.currentArmIndex == itemIndex)
                isEquipment = true;
        }

        if ((int)Common.mainUserInfo.level >= (int)itemData.limitLevel)
        {
            ownedLabel.gameObject.SetActive(isOwned);
            priceLabel.gameObject.SetActive(!isOwned);
            limitedLevelLabel.gameObject.SetActive(false);

            if (!isOwned)
            {
                if ((int)itemData.gold != 0)
                {
                    priceLabel.text = itemData.gold.ToString("#,#");
                    priceLabel.GetComponentInChildren<UISprite>().spriteName = "coin";
                }
                else
                {
                    priceLabel.text = itemData.dia.ToString("#,#");
                    priceLabel.GetComponentInChildren<UISprite>().spriteName = "cash";
                }
            }
        }
        else
        {
            ownedLabel.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(false);
            limitedLevelLabel.gameObject.SetActive(true);
            limitedLevelLabel.text = "LV." + itemData.limitLevel;
        }

        equipmentBG.SetActive(isEquipment);
    }
}
