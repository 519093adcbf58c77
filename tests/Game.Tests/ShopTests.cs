/*
 * Drives the lobby's equipment screen, charge shop and package shop through simulated taps, then
 * checks labels, popups and the user record. Each fact reaches the lobby with Play.ToLobby and
 * then sets money, level or durability directly on the shared Common.mainUserInfo before opening a
 * screen. The helpers open the equipment view, read a child label by path, click a button, and
 * confirm or cancel the newest popup, each followed by Play.Run so the game can advance. Reload
 * runs LoadData on a new UserInfo and comes before the checks on saved values. Paid and video
 * outcomes are steered through NativeAdPay.TestPay, NativeAdPay.TestFill and
 * VelrovoGoogleIAB.TestPrices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Equipment and shops: buy, equip, repair, help items, charge shop, package shop, billing, restore.
public class ShopTests : IDisposable
{
    /// <summary>
    /// Receives every message sent through Engine.Log during a fact; the billing fact counts its
    /// lines to see how often setup and the restore check ran.
    /// </summary>
    readonly List<string> log = new List<string>();

    /// <summary>
    /// xUnit builds a new instance for each fact, so each fact logs into its own empty list.
    /// </summary>
    public ShopTests()
    {
        Engine.Log = log.Add;
    }

    /// <summary>
    /// Runs after each fact: the static test prices are cleared so one fact's price cannot reach
    /// the next, and Engine.Log goes back to the console.
    /// </summary>
    public void Dispose()
    {
        VelrovoGoogleIAB.TestPrices.Clear();
        Engine.Log = Console.WriteLine;
    }

    /// <summary>
    /// Read anew on each access, not cached, so it gives whatever Common.mainUserInfo holds at the
    /// moment.
    /// </summary>
    static UserInfo User { get { return Common.mainUserInfo; } }

    /// <summary>
    /// The values are set after reaching the lobby but before the Equipment tap, so the view is
    /// built with them; the defaults give an empty wallet at level 1, which the too-little-money
    /// fact relies on.
    /// </summary>
    static EquipmentViewContainer OpenEquipment(int gold = 0, int cash = 0, int level = 1)
    {
        Play.ToLobby();
        User.gold = gold;
        User.cash = cash;
        User.level = level;
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton Equipment");
        return Play.Find<EquipmentViewContainer>();
    }

    /// <summary>
    /// Icons come back in the grid's child order, which the facts index into.
    /// </summary>
    static ItemIconContainer[] Icons(EquipmentViewContainer view)
    {
        return view.itemIconGrid.GetComponentsInChildren<ItemIconContainer>();
    }

    /// <summary>
    /// Transform.Find accepts a slash path such as "Value/UpBG" and returns null when nothing
    /// matches, so a wrong path throws at GetComponent.
    /// </summary>
    static string Text(Component parent, string path)
    {
        return parent.transform.Find(path).GetComponent<UILabel>().text;
    }

    // A tap on a button: its onClick handlers run.
    static void Click(Component button)
    {
        // SendMessage calls OnClick on every script of the button's GameObject; the short run lets
        // any popup it opens appear before the next check.
        button.SendMessage("OnClick");
        Play.Run(0.1f);
    }

    // The newest popup's text; its buttons.
    static string Popup()
    {
        // The last popup found is taken as the newest; null means none is open, which facts assert
        // to show that nothing was offered.
        PopupDialogController popup = Engine.FindAll<PopupDialogController>().LastOrDefault();
        return popup == null ? null : popup.contextLabel.text;
    }

    static void Confirm()
    {
        // Last throws when no popup is open, so a missing dialog fails the fact at once; the half
        // second lets purchase work after confirmation finish.
        Engine.FindAll<PopupDialogController>().Last().OnConfirm();
        Play.Run(0.5f);
    }

    static void Cancel()
    {
        Engine.FindAll<PopupDialogController>().Last().OnCancel();
        Play.Run(0.1f);
    }

    static void Reload()
    {
        new UserInfo().LoadData();
    }

    [Fact]
    public void EquipmentTabsShowIconsMarksAndTheSelectedItem()
    {
        // Defaults: level 1 and no money.
        EquipmentViewContainer view = OpenEquipment();

        // Rifle / Standard: the rifles sold for gold; the one above the player's level is locked.
        ItemIconContainer[] icons = Icons(view);
        Assert.Equal(new[] { "1", "2" }, icons.Select(i => i.name));
        // The first rifle costs 1,000 gold, shown with the coin sprite.
        Assert.Equal("1,000", icons[0].priceLabel.text);
        Assert.Equal("coin", icons[0].priceLabel.GetComponentInChildren<UISprite>().spriteName);
        // Rifle 2 needs level 2, above the player's 1, so its price is hidden and the lock label
        // shows.
        Assert.Equal("LV.2", icons[1].limitedLevelLabel.text);
        Assert.False(icons[1].priceLabel.gameObject.activeSelf);
        Assert.Equal("Hardwood Rifle", view.itemBigName.text);
        Assert.Equal("+10%", Text(view.abilityPowerMark.transform, "Value"));
        Assert.True(view.abilityPowerMark.transform.Find("UPDiffLabel").gameObject.activeSelf);
        Assert.Equal("1,000", Text(view.rifleBuyButton, "ItemValueLabel"));
        // Unity names an instantiated copy with a "(Clone)" suffix, so this finds the selected
        // rifle's model.
        Assert.NotNull(view.rifleViewModelPoint.Find("rifle_1(Clone)"));

        // Premium: the diamond rifles, the selected one locked at its level.
        Play.Do("tap EquipmentViewContainer.OnSelectedSubTab Premium");
        Assert.Equal(new[] { "3", "4" }, Icons(view).Select(i => i.name));
        // Level 1 is below LV.3, so the buy button is disabled and shows the lock.
        Assert.Equal("LV.3", Text(view.rifleBuyButton, "LimitedLabel"));
        Assert.False(view.rifleBuyButton.isEnabled);

        // Owned: the equipped basic rifle, marked and not usable again.
        Play.Do("tap EquipmentViewContainer.OnSelectedSubTab Owned");
        icons = Icons(view);
        Assert.Equal("0", Assert.Single(icons).name);
        Assert.True(icons[0].equipmentBG.activeSelf && icons[0].ownedLabel.gameObject.activeSelf);
        Assert.Equal(StringDatabase.GetString("UI_Equipped"), view.rifleUseButton.GetComponentInChildren<UILabel>().text);
        Assert.False(view.rifleUseButton.isEnabled);

        // Gear tab: the buyable gear with its bonuses; the ability info popup opens and closes.
        Play.Do("tap EquipmentViewContainer.OnSelectedMainTab Gear");
        // mainButtons[2] is the Gear tab; its SelectedBG shows which tab is active.
        Assert.True(view.mainButtons[2].transform.Find("SelectedBG").gameObject.activeSelf);
        Assert.Equal("Pro Gear", view.itemBigName.text);
        Assert.Equal("+20%", Text(view.abilityWinBonusMark.transform, "Value"));
        Assert.Equal("LV.2", Text(view.defaultBuyButton, "LimitedLabel"));
        Assert.False(view.defaultBuyButton.isEnabled);
        // The info popup is toggled by its own open and close handlers.
        Play.Do("tap EquipmentViewContainer.OnOpenAbilityInfoPopup");
        Assert.True(view.abilityHelpInfoPopup.activeSelf);
        Play.Do("tap EquipmentViewContainer.OnCloseAbilityInfoPopup");
        Assert.False(view.abilityHelpInfoPopup.activeSelf);
    }

    [Fact]
    public void BuyWithGoldAndDiamondsThenEquip()
    {
        // 1,500 gold, 400 diamonds and level 3, so both tiers are affordable and unlocked.
        EquipmentViewContainer view = OpenEquipment(1500, 400, 3);

        // A second tap on the selected item offers it; confirming buys it.
        Click(Icons(view)[0].GetComponent<UIButton>());
        Assert.Contains("Hardwood Rifle", Popup());
        Confirm();
        Assert.Equal(100, (int)User.riffleDurability[1]);
        // 1,500 minus the 1,000 price leaves 500; the new rifle starts at 100 durability.
        Assert.Equal(500, (int)User.gold);
        Assert.True(Icons(view)[0].ownedLabel.gameObject.activeSelf);

        Play.Do("tap EquipmentViewContainer.SetEquipItem");
        // Reload makes the check cover the saved index, not only the one in memory.
        Reload();
        Assert.Equal(1, (int)User.currentRiffleIndex);

        Play.Do("tap EquipmentViewContainer.OnSelectedMainTab Bullet");
        Play.Do("tap EquipmentViewContainer.OnSelectedSubTab Premium");
        Assert.Equal("Steel Bullet", view.itemBigName.text);
        Click(Icons(view)[0].GetComponent<UIButton>());
        Confirm();
        Reload();
        // The Steel Bullet costs 100 diamonds, 400 − 100 = 300, and adds 50 bullets at index 2.
        Assert.Equal(300, (int)User.cash);
        Assert.Equal(50, (int)User.bulletCount[2]);
    }

    [Fact]
    public void ALevelLockedRiflesDisabledBuyButtonDoesNothing()
    {
        // Enough gold for anything, so only the level lock can stop the purchase.
        EquipmentViewContainer view = OpenEquipment(100000);
        // Icon 1 is not yet selected, so this click only selects the Hunter Rifle.
        Click(Icons(view)[1].GetComponent<UIButton>());
        Assert.Equal("Hunter Rifle", view.itemBigName.text);
        // The tap goes to the buy button showing LV.2; Play's output reports it disabled, and gold
        // and popups stay untouched.
        Play.Do("tap EquipmentViewContainer.OnBuyItem @LV.2");
        Assert.Null(Popup());
        Assert.Equal(100000, (int)User.gold);
        Assert.Contains("rifleBuyButton is disabled", Play.Output.ToString());
    }

    [Fact]
    public void TooLittleMoneyOffersAVideoThatGrantsOnlyWhenWatched()
    {
        // Empty wallet at level 1.
        EquipmentViewContainer view = OpenEquipment();
        ItemIconContainer rifle = Icons(view)[0];

        Click(rifle.GetComponent<UIButton>());
        Assert.Equal("Watch Video To Get 5000 coins", Popup());
        // With no video fill, confirming grants nothing and gold stays 0.
        Confirm();
        Assert.Equal(0, (int)User.gold);

        // With a fill, the same confirm grants 5,000 coins and reports them.
        NativeAdPay.TestFill = true;
        Click(rifle.GetComponent<UIButton>());
        Confirm();
        Assert.Equal(5000, (int)User.gold);
        Assert.Equal("You obtained 5000 coins", Popup());

        // Diamonds likewise, from the premium tab.
        Confirm();
        // Level 3 unlocks the premium rifles, whose shortfall is offered as 2 diamonds.
        User.level = 3;
        Play.Do("tap EquipmentViewContainer.OnSelectedSubTab Premium");
        Click(Icons(view)[0].GetComponent<UIButton>());
        Assert.Equal("Watch Video To Get 2 diamonds", Popup());
        Confirm();
        Assert.Equal(2, (int)User.cash);
    }

    [Fact]
    public void RepairRifleWithGoldOrDiamondsAndSaveAutoRepair()
    {
        // Durability and money are set before the Equipment tap so the view reads them.
        Play.ToLobby();
        User.riffleDurability[1] = 40;
        User.riffleDurability[3] = 50;
        User.gold = 1000;
        User.cash = 100;
        User.level = 3;
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton Equipment");
        EquipmentViewContainer view = Play.Find<EquipmentViewContainer>();

        Assert.Equal("40%", Text(view.repairButton, "DurabilityLabel"));
        // Rifle 1 at 40% costs 120 gold to repair: 1,000 − 120 = 880, and durability returns to
        // 100.
        Assert.Equal("120", Text(view.repairButton, "Value"));
        Play.Do("tap EquipmentViewContainer.OnRifleRepair");
        Confirm();
        Assert.Equal(100, (int)User.riffleDurability[1]);
        Assert.Equal(880, (int)User.gold);

        Play.Do("tap EquipmentViewContainer.OnSelectedSubTab Premium");
        // Premium rifles are repaired with diamonds, shown by the cash sprite.
        Assert.Equal("cash", view.repairButton.transform.Find("Value/UpBG").GetComponent<UISprite>().spriteName);
        Play.Do("tap EquipmentViewContainer.OnRifleRepair");
        Confirm();
        Reload();
        Assert.Equal(100, (int)User.riffleDurability[3]);
        // Rifle 3 at 50% costs 15 diamonds here: 100 − 15 = 85.
        Assert.Equal(85, (int)User.cash);

        // Switching auto repair on shows the checked box, disables manual repair and is saved.
        Play.Do("tap EquipmentViewContainer.OnAutoRepair");
        Assert.True(view.autoRepairCheckBoxUp.activeSelf);
        Assert.False(view.repairButton.isEnabled);
        Reload();
        Assert.True((bool)User.isAutoRepair);
    }

    [Fact]
    public void RepairWithTooLittleMoneyOrFullDurabilityDoesNotRepair()
    {
        Play.ToLobby();
        User.riffleDurability[1] = 40;
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton Equipment");

        // No gold is set here; the popup is the same video offer the empty-wallet fact gets.
        Play.Do("tap EquipmentViewContainer.OnRifleRepair");
        Assert.Equal("Watch Video To Get 5000 coins", Popup());
        // Cancelling the offer leaves the rifle at 40%.
        Cancel();
        Assert.Equal(40, (int)User.riffleDurability[1]);

        // At full durability the repair tap opens no popup.
        User.riffleDurability[1] = 100;
        Play.Do("tap EquipmentViewContainer.OnRifleRepair");
        Assert.Null(Popup());
    }

    [Fact]
    public void HelpItemsListBuyAndCountButALevelLockedOneCannotBeBought()
    {
        // 1,000 gold at level 1; the help tab lists the no-wind item first and the zoom item
        // second.
        EquipmentViewContainer view = OpenEquipment(1000);
        Play.Do("tap EquipmentViewContainer.OnSelectedMainTab HelpItem");
        HelpItemContainer[] items = view.helpItemGrid.GetComponentsInChildren<HelpItemContainer>();
        Assert.Equal(2, items.Length);
        Assert.True(items[0].diableWindItem.activeSelf && items[1].zoomItem.activeSelf);
        Assert.Equal("300", items[0].priceLabel.text);
        // Counts are read from the user rather than assumed, since they may not start at zero.
        int noWind = User.noWindItemCount, zoomCount = User.zoomItemCount;
        Assert.Equal(noWind.ToString(), view.HelpItemRemainCountLabel.text);

        Click(items[0].GetComponent<UIButton>());
        Confirm();
        Assert.Equal(noWind + 1, (int)User.noWindItemCount);
        // 1,000 − 300 = 700, and the remaining-count label follows the new count.
        Assert.Equal(700, (int)User.gold);
        Assert.Equal((noWind + 1).ToString(), view.HelpItemRemainCountLabel.text);
        // Closes the success popup so the later Popup check sees none.
        Confirm();

        // Raising the zoom item's level limit to 5 at run time puts it above level 1.
        GameDataBase.GetInstance().GetHelpItemData(1).limitLevel = 5;
        Click(items[1].GetComponent<UIButton>());
        Assert.False(view.helpItemBuyButton.isEnabled);
        Assert.Equal("LV.5", Text(view.helpItemBuyButton, "LimitedLabel"));
        // The second click on the selected zoom item would offer it, but the lock keeps any popup
        // from opening and the count unchanged.
        Click(items[1].GetComponent<UIButton>());
        Assert.Null(Popup());
        Assert.Equal(zoomCount, (int)User.zoomItemCount);
    }

    // The rows read alike; the zoom row is told by its picture, as on a phone.
    [Fact]
    public void TheZoomRowIsPickedByItsPictureAndBought()
    {
        EquipmentViewContainer view = OpenEquipment(1000);
        Play.Do("tap EquipmentViewContainer.OnSelectedMainTab HelpItem");
        int zoomCount = User.zoomItemCount;
        // "@zoomItem" picks the row by its picture, not its text.
        Play.Do("tap EquipmentViewContainer.OnSelectedHelpItem @zoomItem");
        Assert.Equal("Zooms in for one shot.", view.helpItemDescLabel.text);
        Assert.Equal(zoomCount.ToString(), view.HelpItemRemainCountLabel.text);
        Play.Do("tap EquipmentViewContainer.OnBuyItem");
        Play.Do("tap PopupDialogController.OnConfirm");
        Assert.Equal(zoomCount + 1, (int)User.zoomItemCount);
        // The zoom item also costs 300: 1,000 − 300 = 700.
        Assert.Equal(700, (int)User.gold);
        Assert.Equal((zoomCount + 1).ToString(), view.HelpItemRemainCountLabel.text);
    }

    static ChargeShopContainer OpenChargeShop(string type)
    {
        Play.ToLobby();
        // type is "_Dia" or "_Gold" and picks the tab; two seconds let the shop open and billing
        // start.
        Play.Do("tap MainLobbyController.OnChargeButton " + type);
        Play.Run(2f);
        return Play.Find<ChargeShopContainer>();
    }

    static ChargeItemContainer[] ChargeItems(ChargeShopContainer shop)
    {
        return shop.itemGrid.GetComponentsInChildren<ChargeItemContainer>();
    }

    [Fact]
    public void ChargeShopDiamondsUnpaidFailsAndStaysUsablePaidAddsAndSaves()
    {
        ChargeShopContainer shop = OpenChargeShop("_Dia");
        Assert.True(shop.mainObject.activeSelf);
        Assert.True(shop.mainButtons[0].transform.Find("SelectedBG").gameObject.activeSelf);
        ChargeItemContainer[] items = ChargeItems(shop);
        // The diamond tab is selected; item 1 is priced $4.99 and gives 11,000 diamonds.
        Assert.Equal(2, items.Length);
        Assert.Equal("$ 4.99", items[1].priceInAppLabel.text);
        Assert.Equal("11,000", items[1].valueLabel.text);

        // Without TestPay the purchase fails: isPurchasing is set at once and cleared on failure,
        // the loading panel hides and no diamonds are added.
        items[1].OnClickBuyItem();
        Assert.True(GameManager.Instance.isPurchasing);
        Play.Run(0.5f);
        Assert.Equal(StringDatabase.GetString("UI_PurchaseFail"), Popup());
        Assert.False(GameManager.Instance.isPurchasing);
        Assert.False(shop.loadingTopPanel.activeSelf);
        Assert.Equal(0, (int)User.cash);

        Confirm();
        // With TestPay the same buy succeeds, updates the top label and is saved.
        NativeAdPay.TestPay = true;
        items[1].OnClickBuyItem();
        Play.Run(0.5f);
        Assert.Equal(StringDatabase.GetString("UI_BuyDialogSuccess"), Popup());
        Assert.False(GameManager.Instance.isPurchasing);
        Assert.Equal("11,000", shop.cashLabel.text);
        Reload();
        Assert.Equal(11000, (int)User.cash);

        // A later restore is not taken for the finished purchase.
        Confirm();
        // The restore adds only its own 3,000: 11,000 + 3,000 = 14,000, so the finished purchase
        // is not granted a second time.
        VelrovoIABManager.Instance.OnPurchaseFinished("archerybigm_cash_3000");
        Assert.Equal(14000, (int)User.cash);
    }

    [Fact]
    public void BillingIsSetUpOnceAndEachShopOpeningFindsNothingToRestore()
    {
        // Opens the shop twice: diamonds, close, then gold.
        OpenChargeShop("_Dia");
        Play.Do("tap ChargeShopContainer.OnClose");
        Play.Do("tap MainLobbyController.OnChargeButton _Gold");
        Play.Run(2f);
        // Setup is logged once and the restore check once per opening, two in all; no popup and no
        // diamonds follow.
        Assert.Single(log, "Ready GoogleIAB");
        Assert.Equal(2, log.Count(line => line == "Check Recovery Purchase"));
        Assert.Null(Popup());
        Assert.Equal(0, (int)User.cash);
    }

    [Fact]
    public void ChargeShopGoldIsBoughtWithDiamondsOrOffersAVideo()
    {
        ChargeShopContainer shop = OpenChargeShop("_Gold");
        ChargeItemContainer[] items = ChargeItems(shop);
        // Gold item 1 costs 45 diamonds.
        Assert.Equal("45", items[1].priceCashLabel.text);

        items[1].OnClickBuyItem();
        // With no diamonds the shortfall is offered as a video for 2 diamonds.
        Assert.Equal("Watch Video To Get 2 diamonds", Popup());
        Cancel();

        // 50 − 45 leaves 5 diamonds, and the gold label shows 5,500.
        User.cash = 50;
        items[1].OnClickBuyItem();
        Confirm();
        Assert.Equal(5500, (int)User.gold);
        Assert.Equal(5, (int)User.cash);
        Assert.Equal("5,500", shop.goldLabel.text);

        // Tabs switch the list; nothing is for sale during a battle.
        Confirm();
        Play.Do("tap ChargeShopContainer.OnSelectedMainTab _Dia");
        items = ChargeItems(shop);
        Assert.Equal("cash", items[0].valueIcon.spriteName);
        // In multiplayer mode any buy is refused with a message and no purchase starts.
        GameManager.Instance.gamePlayMode = GamePlayMode.Multi_1;
        items[0].OnClickBuyItem();
        Assert.Equal(StringDatabase.GetString("UI_MultiplayingItemCanNotBuyDesc"), Popup());
        Assert.False(GameManager.Instance.isPurchasing);
    }

    [Fact]
    public void PackageShopShowsAsDecidedBuysAndRefusesAnOwnedPackage()
    {
        MainLobbyController lobby = Play.ToLobby();
        PackageShopContainer shop = lobby.packageShopContainer;
        Assert.False(shop.gameObject.activeSelf);   // not on first play
        int noWind = User.noWindItemCount, zoom = User.zoomItemCount;

        // A probability of 0 keeps the shop hidden and 100 shows it; the run lets the item list
        // load.
        Common.randomShowPackageProbability = 0;
        shop.PackageShopInitialize();
        Assert.False(shop.gameObject.activeSelf);
        Common.randomShowPackageProbability = 100;
        shop.PackageShopInitialize();
        Play.Run(2f);
        PackageItemContainer item = Assert.Single(shop.itemGrid.GetComponentsInChildren<PackageItemContainer>());
        Assert.Equal("Starter Package", item.packageTitleLabel.text);
        Assert.Equal("$2.99", item.priceInAppLabel.text);

        // An unpaid buy shows the lobby loading panel, fails, hides it and leaves package[0]
        // unset.
        item.OnClickBuyItem();
        Assert.True(lobby.loadingTopPanel.activeSelf);
        Play.Run(0.5f);
        Assert.Equal(StringDatabase.GetString("UI_PurchaseFail"), Popup());
        Assert.False(lobby.loadingTopPanel.activeSelf);
        Assert.False((bool)User.package[0]);

        Confirm();
        NativeAdPay.TestPay = true;
        item.OnClickBuyItem();
        Play.Run(0.5f);
        Assert.False(lobby.loadingTopPanel.activeSelf);
        // The starter package is the only one listed, so once owned the shop hides.
        Assert.False(shop.gameObject.activeSelf);   // nothing left to sell
        Reload();
        Assert.True((bool)User.package[0]);
        // The package gives 5,000 gold, 3,000 diamonds and five of each help item.
        Assert.Equal(new[] { 5000, 3000, noWind + 5, zoom + 5 }, new[] { (int)User.gold, (int)User.cash, (int)User.noWindItemCount, (int)User.zoomItemCount });

        Confirm();
        // Buying an owned package again shows the rebuy message and leaves diamonds at 3,000.
        shop.OnPurchase(GameDataBase.GetInstance().packageDatase[0]);
        Assert.Equal(StringDatabase.GetString("UI_ReBuyPackageDesc"), Popup());
        Play.Run(0.5f);
        Assert.Equal(3000, (int)User.cash);

        Confirm();
        shop.PackageShopInitialize();   // all owned: not shown
        Assert.False(shop.gameObject.activeSelf);
    }

    [Fact]
    public void RestoredPurchaseGrantsItsItemAndAnUnknownSkuShowsTheError()
    {
        Play.ToLobby();
        // The restored sku adds 11,000 diamonds, and the popup shows that amount.
        VelrovoIABManager.Instance.OnPurchaseFinished("archerybigm_cash_10000");
        Assert.Equal(11000, (int)User.cash);
        Assert.Contains("11,000", Popup());

        Confirm();
        // The package sku marks the package owned and adds its 3,000 diamonds: 11,000 + 3,000 =
        // 14,000.
        VelrovoIABManager.Instance.OnPurchaseFinished("archerybigm_stater_5000");
        Reload();
        Assert.True((bool)User.package[0]);
        Assert.Equal(14000, (int)User.cash);

        Confirm();
        // An unknown sku shows the error, hides the loading panel and grants nothing.
        VelrovoIABManager.Instance.OnPurchaseFinished("unknown_sku");
        Assert.Equal(StringDatabase.GetString("UI_UnknownError"), Popup());
        Assert.False(MainLobbyController._instance.loadingTopPanel.activeSelf);
        Assert.Equal(14000, (int)User.cash);
    }

    [Fact]
    public void PackagePriceComesFromTheBillingPlugin()
    {
        // Set before the lobby opens, so the label shows the plugin's string as given rather than
        // the listed $2.99.
        VelrovoGoogleIAB.TestPrices["archerybigm_stater_5000"] = "3,300 KRW";
        MainLobbyController lobby = Play.ToLobby();
        Common.randomShowPackageProbability = 100;
        lobby.packageShopContainer.PackageShopInitialize();
        Play.Run(2f);
        Assert.Equal("3,300 KRW", Play.Find<PackageItemContainer>().priceInAppLabel.text);
    }

    // A stage entered from the lobby by a player past the tutorial.
    static InGameManager EnterStage(Action<UserInfo> arrange)
    {
        MainLobbyController lobby = Play.ToLobby();
        // The stage index is set before arrange runs, so arrange can still change it;
        // stageDatase[1] is then entered and 3.5 seconds let it load.
        User.currentStageIndex = 2;
        arrange(User);
        lobby.OnEnterStage(GameDataBase.GetInstance().stageDatase[1]);
        Play.Run(3.5f);
        return Common.InGameManager;
    }

    [Fact]
    public void InAStageEquippingABulletRefreshesItsCount()
    {
        // The player has 50 bullets of index 1 before the stage starts.
        InGameManager game = EnterStage(user => user.bulletCount[1] = 50);
        Play.Do("tap InGameManager.OnChangeItemButton");
        EquipmentViewContainer view = Play.Find<EquipmentViewContainer>();
        // The tab handlers are called directly with their buttons; the short run lets the grid
        // refill before clicking.
        view.OnSelectedMainTab(view.mainButtons[1]);
        view.OnSelectedSubTab(view.subButtons[2]);
        Play.Run(0.1f);
        // Selects the second icon, which SetEquipItem then equips; the stage's counter shows its
        // 50 bullets.
        Click(Icons(view)[1].GetComponent<UIButton>());
        Play.Do("tap EquipmentViewContainer.SetEquipItem");
        Assert.Equal(1, (int)User.currentBulletIndex);
        Assert.True(game.bulletRemainCountGroup.gameObject.activeSelf);
        Assert.Equal("x50", game.bulletRemainCountGroup.transform.Find("BulletRemainCountLabel").GetComponent<UILabel>().text);
    }

    [Fact]
    public void InAStageTheChargeShopOpensAndAnUnpaidBuyFails()
    {
        EnterStage(user => { });
        // The charge shop opens from the stage; its first item is priced $0.99.
        Play.Do("tap InGameManager.OnMoveCharge");
        Play.Run(2f);
        ChargeShopContainer shop = Play.Find<ChargeShopContainer>();
        ChargeItemContainer item = ChargeItems(shop)[0];
        Assert.Equal("$ 0.99", item.priceInAppLabel.text);
        // The buy fails, shows the failure popup and clears isPurchasing.
        item.OnClickBuyItem();
        Play.Run(0.5f);
        Assert.Equal(StringDatabase.GetString("UI_PurchaseFail"), Popup());
        Assert.False(GameManager.Instance.isPurchasing);
    }
}
