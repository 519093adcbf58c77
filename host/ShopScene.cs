/*
 * Lays out the shop views in code by adding the named children, tab rows and labels their scripts
 * expect. It also moves parts under the group objects that show and hide them. Wire handles the
 * lobby's own containers, while ShopPrefabs also calls Equipment and ChargeShop on newly filled
 * containers. Both read the containers' fields directly, so those fields must already be set. Tabs
 * and Labels are the shared helpers that create the children.
 */
using UnityEngine;

// The equipment, charge and package shop views inside the lobby (the same trees make the in-game prefabs).
public static class ShopScene
{
    public static void Wire(MainLobbyController lobby)
    {
        lobby.equipmentViewContainer.name = "EquipmentViewContainer";
        Equipment(lobby.equipmentViewContainer);
        lobby.chargeShopContainer.name = "ChargeShopContainer";
        ChargeShop(lobby.chargeShopContainer);
        // Only the equipment view is left as it was; the charge and package shops start hidden.
        lobby.chargeShopContainer.gameObject.SetActive(false);
        Wiring.Child(lobby.gameObject, "_Gold");  // the header's charge buttons, named by the shop tab they open
        Wiring.Child(lobby.gameObject, "_Dia");
        lobby.packageShopContainer.name = "PackageShopContainer";
        lobby.packageShopContainer.eventListenerObject = null;
        Wiring.Under(lobby.packageShopContainer.mainObject, lobby.packageShopContainer.itemGrid, lobby.packageShopContainer.scrollView);
        lobby.packageShopContainer.gameObject.SetActive(false);
    }

    public static void Equipment(EquipmentViewContainer view)
    {
        // Main tabs get selected and unselected backgrounds, while sub tabs get only a selected
        // one. Each array follows the order of names, so mainButtons[0] is Rifle and subButtons[2]
        // is Owned.
        view.mainButtons = Tabs(view.gameObject, new[] { "Rifle", "Bullet", "Gear", "HelpItem" }, "SelectedBG", "UnSelectedBG");
        view.subButtons = Tabs(view.gameObject, new[] { "Standard", "Premium", "Owned" }, "SelectedBG");
        // Clearing these fields makes the view start with no item selected, no model shown and no
        // close listener. Any children made for them earlier stay in the tree.
        view.nowSelectedItem = null;
        view.nowModelInView = null;
        view.closeEventListener = null;
        // Each model point is a new child carrying an Animator; only its transform is stored.
        view.rifleViewModelPoint = Wiring.AddChild<Animator>(view.gameObject, "RifleViewModelPoint").transform;
        view.bulletViewModelPoint = Wiring.AddChild<Animator>(view.gameObject, "BulletViewModelPoint").transform;
        view.scopeViewModelPoint = Wiring.AddChild<Animator>(view.gameObject, "ScopeViewModelPoint").transform;
        view.gearViewModelPoint = Wiring.AddChild<Animator>(view.gameObject, "GearViewModelPoint").transform;
        Labels(view.rifleUseButton.gameObject, "Label");
        Labels(view.defaultUseButton.gameObject, "Label");
        foreach (UIButton buy in new[] { view.rifleBuyButton, view.defaultBuyButton, view.helpItemBuyButton })
        {
            Labels(buy.gameObject, "LimitedLabel", "ItemValueLabel");
            // Find gets the ItemValueLabel that Labels made just above, so the icon must be added
            // after it.
            Wiring.AddChild<UISprite>(buy.transform.Find("ItemValueLabel").gameObject, "Icon");
        }
        Labels(view.repairButton.gameObject, "DurabilityLabel", "Value", "FreeValue");
        Wiring.AddChild<UISprite>(view.repairButton.transform.Find("Value").gameObject, "UpBG");
        view.autoRepairCheckBoxUp = Wiring.Child(view.autoRepairButton.gameObject, "CheckBoxUpBG");
        foreach (GameObject mark in new[] { view.abilityPowerMark, view.abilityReloadSpeedMark, view.abilitySubWindMark,
            view.abilityZoomInMark, view.abilityWinBonusMark, view.abilityLoseBonusMark })
        {
            // Passing false keeps each mark's local position and scale, which then count relative
            // to the grid.
            mark.transform.SetParent(view.abilityGrid.transform, false);
            Labels(mark, "Value", "DownDiffLabel", "UPDiffLabel");
        }
        // The item tabs' parts and the help item tab's parts, each under its group.
        Wiring.Under(view.mainItemGroup, view.itemIconScrollView, view.itemIconGrid, view.itemBigName, view.bulletRemainCountLabel, view.rifleUseButton, view.rifleBuyButton,
            view.defaultUseButton, view.defaultBuyButton, view.autoRepairButton, view.repairButton, view.abilityGrid, view.abilityBG.transform);
        Wiring.Under(view.helpItemGroup, view.helpItemDescLabel, view.HelpItemRemainCountLabel, view.helpItemBuyButton, view.helpItemGrid);
    }

    public static void ChargeShop(ChargeShopContainer shop)
    {
        // These tab names match the lobby header's _Dia and _Gold children made in Wire.
        shop.mainButtons = Tabs(shop.gameObject, new[] { "_Dia", "_Gold" }, "SelectedBG", "UnSelectedBG");
        shop.eventListenerObject = null;
        shop.chargeItemContainer.gameObject.SetActive(false);  // an unused row template
        Wiring.Under(shop.mainObject, shop.itemGrid, shop.scrollView, shop.goldLabel, shop.cashLabel);
    }

    static GameObject[] Tabs(GameObject parent, string[] names, params string[] marks)
    {
        // Makes one child per name, in order, and one child per mark under each. For the charge
        // shop, two tabs with two backgrounds each give six new objects.
        GameObject[] tabs = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            tabs[i] = Wiring.Child(parent, names[i]);
            foreach (string mark in marks) Wiring.Child(tabs[i], mark);
        }
        return tabs;
    }

    static void Labels(GameObject parent, params string[] names)
    {
        foreach (string name in names) Wiring.AddChild<UILabel>(parent, name);
    }
}
