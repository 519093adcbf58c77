/*
 * Drives an equipment screen where the player browses rifles, bullets, gear and help items,
 * compares their stats with what is equipped, and buys, equips or repairs them. Tab handlers
 * rebuild the icon grid through ResetMenu or OnSelectedHelpItemMainTab, and both then select a
 * default icon. The selection handlers fill labels, buttons and a 3D preview, and they store the
 * price and repair state in private fields. OnBuyItem and OnRifleRepair read those fields to
 * choose between a reward-video offer for missing coins or diamonds and a confirm popup. That
 * popup's callback, BuyItem or RifleRepair, changes Common.mainUserInfo and reruns the selection
 * handler to refresh the view. Popups and icons call back by method name on this object, so those
 * method names must stay unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;


using Assets.Scripts.Util;
using SA.Common.Pattern;

/// <summary>
/// Selecting an icon twice in a row is a shortcut to buying it. The isBuyItem flag and
/// nowSelectedItem together decide whether a call to a selection handler counts as that second tap.
/// </summary>
public class EquipmentViewContainer : MonoBehaviour {

    //메인 탭의 현 상태
    public MainMenuTab currentMainTab;
    //서브 탭의 현 상태
    public SubMenuTab currentSubTab;
    //메인 탭 버튼
    public GameObject[] mainButtons;
    //서브 탭 버튼
    public GameObject[] subButtons;

    /// <summary>
    /// Scroll view that holds itemIconGrid; ResetMenu resets its position after rebuilding the
    /// icons.
    /// </summary>
    public UIScrollView itemIconScrollView;
    /// <summary>
    /// Shows the localized name of the selected rifle, bullet or gear, looked up by a key prefix
    /// plus the item index.
    /// </summary>
    public UILabel itemBigName;
    /// <summary>
    /// Used only on the bullet tab: it shows 'UI_Free' for bullet index 0, the owned count for
    /// other bullets, and is hidden when the count is zero.
    /// </summary>
    public UILabel bulletRemainCountLabel;

    /// <summary>
    /// Shows the help text for the selected help item; OnSelectedHelpItemMainTab hides it when
    /// there are no help items.
    /// </summary>
    public UILabel helpItemDescLabel;
    /// <summary>
    /// Shows the user's stock only for Zoom and DiableWind help items; OnSelectedHelpItem hides it
    /// for other types.
    /// </summary>
    public UILabel HelpItemRemainCountLabel;

    //라이플 사용 버튼
    public UIButton rifleUseButton;
    //라이플 구매 버튼
    public UIButton rifleBuyButton;

    //탄약/장비 사용 버튼
    public UIButton defaultUseButton;
    //탄약/장비 구매 버튼
    public UIButton defaultBuyButton;

    //자동 수리 버튼
    public UIButton autoRepairButton;
    //수리 버튼
    public UIButton repairButton;

    //도움 아이템 구매 버튼
    public UIButton helpItemBuyButton;

    //무기 능력치 보관함
    public UIGrid abilityGrid;
    //보관될 아이템 보관함
    public UIGrid itemIconGrid;

    //도움 아이템 보관함
    public UIGrid helpItemGrid;

    //파워 능력치 마크
    public GameObject abilityPowerMark;
    //장전속도 마크
    public GameObject abilityReloadSpeedMark;
    //풍속무시 마크
    public GameObject abilitySubWindMark;
    //줌비율 마크
    public GameObject abilityZoomInMark;
    //승리시추가 마크
    public GameObject abilityWinBonusMark;
    //패배시추가 마크
    public GameObject abilityLoseBonusMark;

    //무기 능력치 보관함의 백판
    public GameObject abilityBG;

    //자동수리 체크박스의 활성 유무
    public GameObject autoRepairCheckBoxUp;

    //현재 선택된 아이템
    public GameObject nowSelectedItem;

    //라이플의 모델링의 붙을 지점
    public Transform rifleViewModelPoint;
    //탄약의 모델링의 붙을 지점
    public Transform bulletViewModelPoint;
    //스코프의 모델링의 붙을 지점
    public Transform scopeViewModelPoint;
    //장비의 모델링의 붙을 지점
    public Transform gearViewModelPoint;

    //현재 보고있는 모델링
    public GameObject nowModelInView;

    //일반 메뉴
    public GameObject mainItemGroup;
    //도움 아이템 메뉴
    public GameObject helpItemGroup;

    //가운데 화면에 계산
    public GameObject centerPopupAttachUI;
    //뒤로가기 버튼
    public GameObject closeButton;

    /// <summary>
    /// Hidden in Awake; no other method in this class changes it.
    /// </summary>
    public GameObject guardBG;

    //유저의 캐쉬용 라벨
    public UILabel userCashLabel;
    /// <summary>
    /// Updated together with userCashLabel by UpdateUserCoin, using comma-separated formatting.
    /// </summary>
    public UILabel userGoldLabel;

    //닫을때 세팅 작업을 할 대상의 게임오브젝트
    public GameObject closeEventListener;
    //닫을때 세팅 작업을 할 함수
    public string closeEventListenerFuntion;

    /// <summary>
    /// Help popup for the ability marks. It is hidden on Start and on every OnEnable, and its tween
    /// is reset when it opens.
    /// </summary>
    public GameObject abilityHelpInfoPopup;

    /// <summary>
    /// Price of the current selection in gold and in diamonds ("cash"). The selection handlers
    /// reset both and then set at most one above zero, and OnBuyItem reads them to check funds.
    /// </summary>
    private int buyItemGold = 0;
    private int buyItemCash = 0;
    /// <summary>
    /// Repair cost for the selected owned rifle, computed from its current durability. A value of
    /// -1 marks a rifle whose data durability is -1, which disables repair and shows the free
    /// label. A value of 0 means nothing to pay, or that the rifle is not owned.
    /// </summary>
    private int rifleRepairPrice = 0;

    /// <summary>
    /// Rifle data of the current rifle selection, kept so RifleRepair uses the same data the repair
    /// price was computed from.
    /// </summary>
    private RifleData repairRifleData = null;

    //서브탭에서 보유 아이템이 하나도 없을 경우 첫번째 아이템 강조를 위한 변수
    private int subTabShowFirstItemCount = 0;
    /// <summary>
    /// Icon that ResetMenu selects after rebuilding. It is the first icon inserted, replaced by the
    /// equipped item's icon when that one is inserted, and it stays null when the sub tab filters
    /// everything out. The counter above only matters as zero versus nonzero.
    /// </summary>
    private GameObject subTabShowFirstItemObject = null;

    /// <summary>
    /// Currency used to repair the selected rifle. It is Dia when the rifle data has a diamond
    /// repair cost, otherwise Gold when it has a gold repair cost, otherwise Size, which
    /// OnRifleRepair treats as not repairable.
    /// </summary>
    private BuyType rifleRepairBuyType = BuyType.Size;

    /// <summary>
    /// Currency of the last shortfall, remembered so OnCharge opens the matching shop page.
    /// </summary>
    private ShopData.ChargeType chargeTargetName = ShopData.ChargeType._Gold;

    /// <summary>
    /// BuyItem sets this just before it re-selects the bought item, so that re-selection is not
    /// taken as a second tap that would start another purchase. The next selection that fails the
    /// second-tap test clears it, and so does OnEnable.
    /// </summary>
    private bool isBuyItem = false;

    /// <summary>
    /// Starts with the close button and the guard background hidden. UpdateUserCoin only writes the
    /// labels while closeButton is active in the hierarchy, so this call leaves the labels as they
    /// are until the close button is shown.
    /// </summary>
    private void Awake() {
        closeButton.SetActive(false);
        guardBG.SetActive(false);
        UpdateUserCoin();
    }

    // Use this for initialization
    void Start() {
        // The ability help popup always starts closed.
        abilityHelpInfoPopup.SetActive(false);
    }

    void OnEnable() {
        // Each time the screen is enabled it returns to the rifle main tab with the standard sub
        // tab and the main item group, and it clears isBuyItem so the first tap is never treated
        // as a repeat. Only the tab fields are set here; button highlights and the icon grid are
        // not rebuilt.
        abilityHelpInfoPopup.SetActive(false);
        currentMainTab = MainMenuTab.Rifle;
        currentSubTab = SubMenuTab.Standard;

        mainItemGroup.SetActive(true);
        helpItemGroup.SetActive(false);
        abilityBG.SetActive(false);

        isBuyItem = false;
    }

    public void OnOpenAbilityInfoPopup() {
        // Restarts the popup's forward tween before showing it, so it animates in every time it
        // opens.
        UIHelper.ResetForwardTweener(abilityHelpInfoPopup, true);
        abilityHelpInfoPopup.SetActive(true);
    }

    public void OnCloseAbilityInfoPopup() {
        // Only hides the popup; the tween is reset on the next open.
        abilityHelpInfoPopup.SetActive(false);
    }

    /// <summary>
    /// 메인 탭을 눌렀을때 호출되는 함수.
    /// </summary>
    /// <param name="selectedTab">선택된 탭</param>
    public void OnSelectedMainTab(GameObject selectedTab) {

        //어떤탭인지
        MainMenuTab tempMenu = EnumUtil<MainMenuTab>.Parse(selectedTab.name);
        // The tab button's GameObject name must parse as a MainMenuTab name, and mainButtons must
        // be ordered like the enum, because the enum value is used as the array index below.
        currentMainTab = tempMenu;

        // Resets every button to the unselected look, then highlights only the chosen one.
        foreach (GameObject item in mainButtons) {
            item.transform.FindChild("SelectedBG").gameObject.SetActive(false);
            item.transform.FindChild("UnSelectedBG").gameObject.SetActive(true);
        }
        mainButtons[(int)tempMenu].transform.FindChild("SelectedBG").gameObject.SetActive(true);
        mainButtons[(int)tempMenu].transform.FindChild("UnSelectedBG").gameObject.SetActive(false);
        
        //도움 아이템 메뉴가 선택됬을 경우
        if(tempMenu != MainMenuTab.HelpItem) {
            mainItemGroup.SetActive(true);
            helpItemGroup.SetActive(false);
            OnSelectedSubTab(subButtons[0]);
        } else {
            mainItemGroup.SetActive(false);
            helpItemGroup.SetActive(true);
            OnSelectedHelpItemMainTab();
        }
    }

    /// <summary>
    /// 서브 탭을 눌렀을때 호출되는 함수.
    /// </summary>
    /// <param name="selectedTab">선택된 탭</param>
    public void OnSelectedSubTab(GameObject selectedTab) {
        //어떤탭인지
        SubMenuTab tempMenu = EnumUtil<SubMenuTab>.Parse(selectedTab.name);
        // As with the main tab, the button name must match a SubMenuTab name, and subButtons must
        // follow the enum order.
        currentSubTab = tempMenu;

        foreach (GameObject item in subButtons) {
            item.transform.FindChild("SelectedBG").gameObject.SetActive(false);
        }
        subButtons[(int)tempMenu].transform.FindChild("SelectedBG").gameObject.SetActive(true);

        // Rebuilds the grid for the new tab pair and selects its default icon.
        ResetMenu();
    }

    /// <summary>
    /// 아이템 선택시
    /// </summary>
    /// <param name="selectedItem">선택된 아이템 아이콘</param>
    public void OnSelectedItem(GameObject selectedItem) {
        // Clears the price and repair state of the previous selection, so nothing stale reaches
        // OnBuyItem or OnRifleRepair when the branches below do not set it.
        buyItemGold = 0;
        buyItemCash = 0;
        rifleRepairPrice = 0;
        rifleRepairBuyType = BuyType.Size;

        // Icon GameObjects are named after the item index, so the name must parse as an int.
        int simpleIndex = int.Parse(selectedItem.name);

        // Moves the selection outline from the previous icon to this one.
        if (null != nowSelectedItem) {
            nowSelectedItem.transform.FindChild("SelectedLine").gameObject.SetActive(false);
        }
        selectedItem.transform.FindChild("SelectedLine").gameObject.SetActive(true);

        // A second tap on the icon that is already selected buys it, but only when the item has a
        // positive index, is not owned, and the player's level meets limitLevel; index 0 is never
        // bought this way. "Not owned" means durability -1 or below for rifles, a count of 0 or
        // less for bullets, and a false flag for gear.
        if (nowSelectedItem == selectedItem && false == isBuyItem) {
            ItemIconContainer container = selectedItem.GetComponent<ItemIconContainer>();
            if (currentMainTab == MainMenuTab.Rifle) {
                RifleData data = (RifleData)container.itemData;
                if (0 < (int)data.index && -1 >= Common.mainUserInfo.riffleDurability[(int)data.index] && (int)Common.mainUserInfo.level >= (int)data.limitLevel) {
                    OnBuyItem();
                }
            } else if (currentMainTab == MainMenuTab.Bullet) {
                BulletData data = (BulletData)container.itemData;
                if (0 < (int)data.index && 0 >= Common.mainUserInfo.bulletCount[(int)data.index] && (int)data.limitLevel <= (int)Common.mainUserInfo.level) {
                    OnBuyItem();
                }
            } else if (currentMainTab == MainMenuTab.Gear) {
                ArmData data = (ArmData)container.itemData;
                if (0 < (int)data.index && false == (bool)Common.mainUserInfo.arm[(int)data.index] && (int)data.limitLevel <= (int)Common.mainUserInfo.level) {
                    OnBuyItem();
                }
            }
        } else {
            // Any other tap clears the flag that BuyItem set.
            isBuyItem = false;
        }

        nowSelectedItem = selectedItem;
        ItemIconContainer objectContainer = selectedItem.GetComponent<ItemIconContainer>();

        // Hides every ability mark, the ability background and the bullet count; each branch below
        // turns on only the marks its item has.
        abilityPowerMark.gameObject.SetActive(false);
        abilityReloadSpeedMark.gameObject.SetActive(false);
        abilitySubWindMark.gameObject.SetActive(false);
        abilityZoomInMark.gameObject.SetActive(false);
        abilityWinBonusMark.gameObject.SetActive(false);
        abilityLoseBonusMark.gameObject.SetActive(false);
        abilityBG.SetActive(false);
        bulletRemainCountLabel.gameObject.SetActive(false);

        //라이플일 경우
        if (currentMainTab == MainMenuTab.Rifle) {
            SoundManager.Instance.PlaySFX("std_use_rifle", 0);
            RifleData data = (RifleData)objectContainer.itemData;
            // Localized names use the key prefix RIFLE_, BULLET_ or GEAR_ followed by the item
            // index.
            itemBigName.text = StringDatabase.GetString( "RIFLE_" + data.index ); 

            // The '+#%' format multiplies by 100, so a power of 0.25 is shown as '+25%'. A stat of
            // 0 or less keeps its mark hidden.
            if (0 < (float)data.power) {
                abilityPowerMark.SetActive(true); 
                abilityPowerMark.transform.FindChild("Value").GetComponent<UILabel>().text = data.power.ToString("+#%");
            }

            if (0 < (float)data.reloadSpeed) {
                abilityReloadSpeedMark.SetActive(true);
                abilityReloadSpeedMark.transform.FindChild("Value").GetComponent<UILabel>().text = data.reloadSpeed.ToString("+#%");
            }

            // Asks the grid to lay out again on its next update, because marks were shown or
            // hidden.
            abilityGrid.repositionNow = true;

            //자동 수리 체크 박스 초기화
            autoRepairButton.transform.Find("CheckBoxUpBG").gameObject.SetActive(false);

            //수리 버튼 초기화
            repairButton.transform.FindChild("DurabilityLabel").GetComponent<UILabel>().text = "100%";
            // The default repair display is full durability in green with a cost of 0; the owned
            // branch below overwrites it.
            repairButton.transform.FindChild("DurabilityLabel").GetComponent<UILabel>().color = Color.green;
            repairButton.transform.FindChild("Value").gameObject.SetActive(true);
            repairButton.transform.FindChild("FreeValue").gameObject.SetActive(false);
            repairButton.transform.FindChild("Value").GetComponent<UILabel>().text = "0";

            // Repair data is looked up again by the icon name, which matches data.index.
            repairRifleData = GameDataBase.GetInstance().GetRifleData(int.Parse(nowSelectedItem.name));

            // Diamonds win when the rifle has both repair costs. With neither, the type stays Size
            // and repair cannot charge anything.
            if (0 < (int)repairRifleData.repairDurabilityDia) {
                rifleRepairBuyType = BuyType.Dia;
                repairButton.transform.FindChild("Value/UpBG").GetComponent<UISprite>().spriteName = "cash";
            } else if (0 < (int)repairRifleData.repairDurabilityGold) {
                rifleRepairBuyType = BuyType.Gold;
                repairButton.transform.FindChild("Value/UpBG").GetComponent<UISprite>().spriteName = "coin";
            }
            else {
                rifleRepairBuyType = BuyType.Size;
                repairButton.transform.FindChild("Value/UpBG").GetComponent<UISprite>().spriteName = "coin";
            }

            //보유한 아이템일 경우
            if (-1 < Common.mainUserInfo.riffleDurability[(int)data.index] && (int)Common.mainUserInfo.level >= (int)data.limitLevel) {
                // Owned means a durability of 0 or more with the level requirement met. The repair
                // button is enabled only while auto repair is off.
                rifleUseButton.gameObject.SetActive(true);
                rifleBuyButton.gameObject.SetActive(false);

                autoRepairButton.isEnabled = true;
                repairButton.isEnabled = !Common.mainUserInfo.isAutoRepair;

                // Shows the current durability as a percent and fades its color from black at 0 to
                // green at 100; a durability of 40 gives a color 40% of the way to green.
                repairButton.transform.FindChild("DurabilityLabel").GetComponent<UILabel>().text = Common.mainUserInfo.riffleDurability[(int)data.index].ToString() + "%";
                repairButton.transform.FindChild("DurabilityLabel").GetComponent<UILabel>().color = Color.Lerp(Color.black, Color.green, ((int)Common.mainUserInfo.riffleDurability[(int)data.index] / 100f));
                repairButton.transform.FindChild("Value").gameObject.SetActive(true);
                repairButton.transform.FindChild("FreeValue").gameObject.SetActive(false);
                repairButton.transform.FindChild("Value").GetComponent<UILabel>().text = "0";

                // The checkbox mirrors the saved auto repair flag.
                autoRepairButton.transform.Find("CheckBoxUpBG").gameObject.SetActive(Common.mainUserInfo.isAutoRepair);
                //장착된 아이템일 경우
                if ((int)Common.mainUserInfo.currentRiffleIndex == (int)data.index) {
                    //사용 버튼 비활성
                    rifleUseButton.isEnabled = false;
                    // The equipped rifle shows 'UI_Equipped' on a disabled use button; other
                    // rifles show 'UI_Use'.
                    rifleUseButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_Equipped");
                }
                //장착되지 않은 아이템일 경우
                else {
                    //사용 버튼 활성
                    rifleUseButton.isEnabled = true;
                    rifleUseButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_Use");
                }

                // The price is -1 when the rifle's data durability is -1. Below 100 durability,
                // the rifle data computes a cost in the chosen currency from the current
                // durability. At 100, or when the repair type is Size, the price is 0.
                if (-1 == GameDataBase.GetInstance().GetRifleData(int.Parse(nowSelectedItem.name)).durability) {
                    rifleRepairPrice = -1;
                }
                else if (100 > Common.mainUserInfo.riffleDurability[int.Parse(nowSelectedItem.name)] && rifleRepairBuyType == BuyType.Dia) {
                    rifleRepairPrice = repairRifleData.GetRepairPriceDia(Common.mainUserInfo.riffleDurability[int.Parse(nowSelectedItem.name)]);
                } else if (100 > Common.mainUserInfo.riffleDurability[int.Parse(nowSelectedItem.name)] && rifleRepairBuyType == BuyType.Gold) {
                    rifleRepairPrice = repairRifleData.GetRepairPriceGold(Common.mainUserInfo.riffleDurability[int.Parse(nowSelectedItem.name)]);
                }
                else {
                    rifleRepairPrice = 0;
                }

            }
            //보유한 아이템이 아닐경우
            else {
                // This branch covers rifles that are not owned, and owned rifles above the
                // player's level. The buy button replaces the use button, and both repair controls
                // are disabled.
                rifleBuyButton.gameObject.SetActive(true);
                rifleUseButton.gameObject.SetActive(false);
                repairButton.isEnabled = false;
                autoRepairButton.isEnabled = false;

                //구매 버튼 활성
                rifleBuyButton.isEnabled = true;

                //사용가능 레벨보다 낮을경우
                if ((int)data.limitLevel > (int)Common.mainUserInfo.level) {
                    // A level gate shows the required level and disables buying; the price is
                    // still shown.
                    rifleBuyButton.transform.FindChild("LimitedLabel").gameObject.SetActive(true);
                    rifleBuyButton.transform.FindChild("LimitedLabel").GetComponent<UILabel>().text = "LV." + data.limitLevel;
                    //구매 버튼 비활성
                    rifleBuyButton.isEnabled = false;
                }
                else {
                    rifleBuyButton.transform.FindChild("LimitedLabel").gameObject.SetActive(false);
                }

                // The gold price takes precedence, and the diamond price is used only when gold is
                // 0. The '#,###' format turns 1500 into '1,500'.
                if (0 == (int)data.gold) {
                    rifleBuyButton.transform.FindChild("ItemValueLabel").GetComponent<UILabel>().text = data.dia.ToString("#,###");
                    rifleBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "cash";
                    buyItemGold = 0;
                    buyItemCash = (int)data.dia;
                } else {
                    rifleBuyButton.transform.FindChild("ItemValueLabel").GetComponent<UILabel>().text = data.gold.ToString("#,###");
                    rifleBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "coin";
                    buyItemGold = (int)data.gold;
                    buyItemCash = 0;
                }
            }

            // For rifles that wear (price not -1), the computed price replaces the placeholder.
            // Otherwise both repair buttons are disabled, and the free label and full durability
            // are shown.
            if(-1 != rifleRepairPrice) {
                repairButton.transform.FindChild("Value").gameObject.SetActive(true);
                repairButton.transform.FindChild("FreeValue").gameObject.SetActive(false);
                repairButton.transform.FindChild("Value").GetComponent<UILabel>().text = FMUtil.FormatComma(rifleRepairPrice);
            }
            else {
                autoRepairButton.isEnabled = false;
                repairButton.isEnabled = false;
                defaultBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "none";
                repairButton.transform.FindChild("Value").gameObject.SetActive(false);
                repairButton.transform.FindChild("FreeValue").gameObject.SetActive(true);
                repairButton.transform.FindChild("FreeValue").GetComponent<UILabel>().text = StringDatabase.GetString("UI_Free");
                repairButton.transform.FindChild("DurabilityLabel").GetComponent<UILabel>().text = "100%";
                repairButton.transform.FindChild("DurabilityLabel").GetComponent<UILabel>().color = Color.green;
            }

            // Only one preview model exists at a time; the old one is destroyed before the new
            // prefab is instantiated under the rifle point.
            if (null != nowModelInView) {
                Destroy(nowModelInView);
            }

            //라이플 출력
            nowModelInView = Common.ResourceLoad("Prefabs/Rifle/" + data.prefName, FileType.prefab) as GameObject;
            nowModelInView = Instantiate(nowModelInView, rifleViewModelPoint) as GameObject;

            // Resets the local transform so the prefab sits exactly on its model point.
            nowModelInView.transform.localRotation = Quaternion.identity;
            nowModelInView.transform.localPosition = Vector3.zero;
            nowModelInView.transform.localScale = Vector3.one;

            // Restarts the model point animation from time 0 on layer 0.
            rifleViewModelPoint.GetComponent<Animator>().Play("Rifle_ModelPointsAnimation", 0, 0);

            //비교대상 데이터
            RifleData diffData = GameDataBase.GetInstance().GetRifleData((int)Common.mainUserInfo.currentRiffleIndex);
            // Compares against the currently equipped rifle. The difference is equipped value
            // minus selected value, so a positive result means the selection is weaker.
            ResetDiffDataValue(abilityPowerMark, (float)diffData.power - (float)data.power);
            ResetDiffDataValue(abilityReloadSpeedMark, (float)diffData.reloadSpeed - (float)data.reloadSpeed);
        }
        //탄약일 경우
        else if (currentMainTab == MainMenuTab.Bullet) {
            // Bullets pass only power and wind reduction as stats; the other slots are 0 and stay
            // hidden.
            SoundManager.Instance.PlaySFX("std_use_bullet", 0);

            BulletData data = (BulletData)objectContainer.itemData;
            // The equipped bullet supplies the comparison values.
            BulletData diffData = GameDataBase.GetInstance().GetBulletData((int)Common.mainUserInfo.currentBulletIndex);

            itemBigName.text = StringDatabase.GetString("BULLET_" + data.index);

            // A bullet counts as owned when its count is above 0, and as equipped when its index
            // matches currentBulletIndex.
            SetModelViewInfoWithOutRifle(
                ItemType.Bullet,
                data,
                0 < Common.mainUserInfo.bulletCount[(int)data.index],
                (int)Common.mainUserInfo.currentBulletIndex == (int)data.index,
                (float)data.power,
                0,
                (float)data.decreaseWind,
                0,
                0,
                0,
                (float)diffData.power,
                0,
                (float)diffData.decreaseWind,
                0,
                0,
                0
                );

            // Bullet 0 is labeled free. Owned bullets show their count with an 'x' prefix, so 12
            // becomes 'x12'. The label is hidden for the rest.
            bulletRemainCountLabel.gameObject.SetActive(true);

            if ((int)data.index == 0) {
                bulletRemainCountLabel.text = StringDatabase.GetString("UI_Free");
            }
            else if (0 < Common.mainUserInfo.bulletCount[(int)data.index]) {
                bulletRemainCountLabel.text = Common.mainUserInfo.bulletCount[(int)data.index].ToString("x#");
            }
            else {
                bulletRemainCountLabel.gameObject.SetActive(false);
            }
        }
        //장비일 경우
        else if (currentMainTab == MainMenuTab.Gear) {
            SoundManager.Instance.PlaySFX("std_use_arm", 0);

            ArmData data = (ArmData)objectContainer.itemData;
            // Gear compares only win and lose bonuses against the equipped gear; ownership is the
            // boolean in mainUserInfo.arm.
            ArmData diffData = GameDataBase.GetInstance().GetArmData((int)Common.mainUserInfo.currentArmIndex);

            itemBigName.text = StringDatabase.GetString("GEAR_" + data.index);

            SetModelViewInfoWithOutRifle(
                ItemType.Gear,
                data,
                Common.mainUserInfo.arm[(int)data.index],
                (int)Common.mainUserInfo.currentArmIndex == (int)data.index,
                0,
                0,
                0,
                0,
                (float)data.winBonus,
                (float)data.loseBonus,
                0,
                0,
                0,
                0,
                (float)diffData.winBonus,
                (float)diffData.loseBonus
                );
        }

        // The ability background is shown only when the grid lists at least one child.
        abilityBG.SetActive(0 == abilityGrid.GetChildList().Count ? false : true);
    }

    /// <summary>
    /// Fills the stat marks, buy/use buttons, price fields and 3D preview for bullets and gear.
    /// Each stat above 0 gets its mark and a difference against the matching curr_ value; stats
    /// passed as 0 stay hidden. Ownership counts only when the player's level also meets
    /// limitLevel; otherwise the buy button shows, gated by level, with gold preferred and diamonds
    /// used only when gold is 0. Item types other than Bullet and Gear load no model.
    /// </summary>
    public void SetModelViewInfoWithOutRifle(
        ItemType itemType, 
        ItemData itemData, 
        bool isHaveItem,
        bool isEquip,
        float power,
        float reload, 
        float subWind, 
        float zoom,
        float winBonus,
        float loseBonus,
        float curr_power,
        float curr_reload,
        float curr_subWind,
        float curr_zoom,
        float curr_winBonus,
        float curr_loseBonus
        ) {

        //능력치
        buyItemGold = 0;
        // Clears the prices, so an owned item leaves both at 0.
        buyItemCash = 0;

        if (0 < power) {
            abilityPowerMark.SetActive(true);
            abilityPowerMark.transform.FindChild("Value").GetComponent<UILabel>().text = power.ToString("+#%");
            // The difference is current minus candidate, so ResetDiffDataValue shows a drop when
            // the equipped item is stronger.
            ResetDiffDataValue(abilityPowerMark, curr_power - power);
        }
        if (0 < reload) {
            abilityReloadSpeedMark.SetActive(true);
            abilityReloadSpeedMark.transform.FindChild("Value").GetComponent<UILabel>().text = reload.ToString("+#%");
            ResetDiffDataValue(abilityReloadSpeedMark, curr_reload - reload);
        }
        if (0 < subWind) {
            abilitySubWindMark.SetActive(true);
            abilitySubWindMark.transform.FindChild("Value").GetComponent<UILabel>().text = subWind.ToString("+#%");
            ResetDiffDataValue(abilitySubWindMark, curr_subWind - subWind);
        }
        if (0 < zoom) {
            abilityZoomInMark.SetActive(true);
            abilityZoomInMark.transform.FindChild("Value").GetComponent<UILabel>().text = zoom.ToString("+#%");
            ResetDiffDataValue(abilityZoomInMark, curr_zoom - zoom);
        }

        if (0 < winBonus) {
            abilityWinBonusMark.SetActive(true);
            abilityWinBonusMark.transform.FindChild("Value").GetComponent<UILabel>().text = winBonus.ToString("+#%");
            ResetDiffDataValue(abilityWinBonusMark, curr_winBonus - winBonus);
        }
        if (0 < loseBonus) {
            abilityLoseBonusMark.SetActive(true);
            abilityLoseBonusMark.transform.FindChild("Value").GetComponent<UILabel>().text = loseBonus.ToString("+#%");
            ResetDiffDataValue(abilityLoseBonusMark, curr_loseBonus - loseBonus);
        }

        abilityGrid.repositionNow = true;

        //보유한 아이템일 경우
        if (isHaveItem && (int)Common.mainUserInfo.level >= (int)itemData.limitLevel) {
            defaultBuyButton.gameObject.SetActive(false);
            defaultUseButton.gameObject.SetActive(true);

            //장착된 아이템일 경우
            if (isEquip) {
                //사용 버튼 비활성
                defaultUseButton.isEnabled = false;
                defaultUseButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_Equipped");
            }
            //장착되지 않은 아이템일 경우
            else {
                //사용 버튼 활성
                defaultUseButton.isEnabled = true;
                defaultUseButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_Use");
            }
        }
        //보유한 아이템이 아닐경우
        else {
            defaultBuyButton.gameObject.SetActive(true);
            defaultUseButton.gameObject.SetActive(false);

            //사용가능 레벨보다 낮을경우
            if ((int)itemData.limitLevel > (int)Common.mainUserInfo.level) {
                defaultBuyButton.transform.FindChild("LimitedLabel").gameObject.SetActive(true);
                defaultBuyButton.transform.FindChild("LimitedLabel").GetComponent<UILabel>().text = "LV." + itemData.limitLevel;
                //구매 버튼 비활성
                defaultBuyButton.isEnabled = false;
            }
            else {
                defaultBuyButton.transform.FindChild("LimitedLabel").gameObject.SetActive(false);
                // Re-enabled here because a previously selected gated item may have disabled it.
                defaultBuyButton.isEnabled = true;
            }

            if (0 == (int)itemData.gold) {
                defaultBuyButton.transform.FindChild("ItemValueLabel").GetComponent<UILabel>().text = itemData.dia.ToString("#,###");
                defaultBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "cash";
                buyItemGold = 0;
                buyItemCash = (int)itemData.dia;
            }else {
                defaultBuyButton.transform.FindChild("ItemValueLabel").GetComponent<UILabel>().text = itemData.gold.ToString("#,###");
                defaultBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "coin";
                buyItemGold = (int)itemData.gold;
                buyItemCash = 0;
            }
        }

        // Bullet and gear prefabs come from different folders and attach to their own model
        // points.
        if (itemType == ItemType.Bullet) {
            ResetViewModel(itemType, "Prefabs/Bullet/" + itemData.prefName, bulletViewModelPoint);
        } else if (itemType == ItemType.Gear) {
            ResetViewModel(itemType, "Prefabs/Arm/" + itemData.prefName, gearViewModelPoint);
        }
    }

    /// <summary>
    /// Shows the gap between the equipped item and the candidate on a stat mark. diffValue is
    /// current minus candidate: above 0 shows DownDiffLabel, below 0 shows UPDiffLabel, and exactly
    /// 0 hides both. With current 0.3 and candidate 0.2 the difference is 0.1, and DownDiffLabel
    /// reads '10%', because '#%' multiplies by 100 and Mathf.Abs drops the sign.
    /// </summary>
    private void ResetDiffDataValue(GameObject markObject, float diffValue) {

        if (null == markObject) {
            return;
        }

        if (0 < diffValue) {
            markObject.transform.FindChild("DownDiffLabel").gameObject.SetActive(true);
            markObject.transform.FindChild("UPDiffLabel").gameObject.SetActive(false);
            markObject.transform.FindChild("DownDiffLabel").GetComponent<UILabel>().text = Mathf.Abs(diffValue).ToString("#%");
        }
        else if (0 > diffValue) {
            markObject.transform.FindChild("DownDiffLabel").gameObject.SetActive(false);
            markObject.transform.FindChild("UPDiffLabel").gameObject.SetActive(true);
            markObject.transform.FindChild("UPDiffLabel").GetComponent<UILabel>().text = Mathf.Abs(diffValue).ToString("#%");
        } 
        //차이가 없을 경우
        else {
            markObject.transform.FindChild("DownDiffLabel").gameObject.SetActive(false);
            markObject.transform.FindChild("UPDiffLabel").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces the preview with the prefab at path, parented to parentPoint with an identity local
    /// transform. It plays the point's animator state named after the item type plus
    /// '_ModelPointsAnimation', for example 'Bullet_ModelPointsAnimation'. Gear models also play
    /// their 'Store' animation, and bullet models have their windArrow child hidden; both lookups
    /// expect those children to exist in the prefab.
    /// </summary>
    private void ResetViewModel(ItemType itemType, string path, Transform parentPoint) {
        if (null != nowModelInView) {
            Destroy(nowModelInView);
        }

        //탄약출력
        nowModelInView = Common.ResourceLoad(path, FileType.prefab) as GameObject;
        nowModelInView = Instantiate(nowModelInView, parentPoint) as GameObject;

        nowModelInView.transform.localRotation = Quaternion.identity;
        nowModelInView.transform.localPosition = Vector3.zero;
        nowModelInView.transform.localScale = Vector3.one;

        parentPoint.GetComponent<Animator>().Play(itemType.ToString() + "_ModelPointsAnimation", 0, 0);

        if (gearViewModelPoint == parentPoint) {
            nowModelInView.GetComponentInChildren<Animation>().Play("Store");
        }

        if(itemType == ItemType.Bullet) {
            nowModelInView.transform.FindChild("BulletHit/BulletResourcePoint").gameObject.transform.FindChild("windArrow").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 무기목록 새로고침
    /// </summary>
    public void ResetMenu() {
        //라이플 메뉴가 선택되어있지 않으면
        if (currentMainTab != MainMenuTab.Rifle) {
            // Non-rifle tabs use the shared use/buy buttons, while the rifle tab uses its own pair
            // plus the repair and auto repair controls. Both buttons of a pair start visible, and
            // the selection handler later hides one.
            defaultUseButton.gameObject.SetActive(true);
            defaultBuyButton.gameObject.SetActive(true);
            autoRepairButton.gameObject.SetActive(false);
            repairButton.gameObject.SetActive(false);
            rifleUseButton.gameObject.SetActive(false);
            rifleBuyButton.gameObject.SetActive(false);
        } else {
            defaultUseButton.gameObject.SetActive(false);
            defaultBuyButton.gameObject.SetActive(false);
            autoRepairButton.gameObject.SetActive(true);
            repairButton.gameObject.SetActive(true);
            rifleUseButton.gameObject.SetActive(true);
            rifleBuyButton.gameObject.SetActive(true);
        }

        {
            // The count is read once before the loop. Each child is detached from the grid before
            // it is destroyed, and the child list is cleared afterwards.
            int childCount = itemIconGrid.GetChildList().Count;
            for (int i = 0; i < childCount; i++) {
                GameObject item = itemIconGrid.GetChild(i).gameObject;
                itemIconGrid.RemoveChild(item.transform);
                Destroy(item);
            }
        }
        
        itemIconGrid.GetChildList().Clear();
        itemIconGrid.repositionNow = true;
        {
            // The help grid is emptied too, so switching away from the help tab leaves no help
            // icons behind.
            int childCount = helpItemGrid.GetChildList().Count;
            for (int i = 0; i < childCount; i++) {
                GameObject item = helpItemGrid.GetChild(i).gameObject;
                helpItemGrid.RemoveChild(item.transform);
                Destroy(item);
            }
        }
        helpItemGrid.GetChildList().Clear();
        helpItemGrid.repositionNow = true;

        // Resets the default-selection tracking before InsertSubTabIcon runs for the new list.
        subTabShowFirstItemCount = 0;
        subTabShowFirstItemObject = null;

        //라이플 메뉴가 선택되어있으면
        if (currentMainTab == MainMenuTab.Rifle) {
            // Every rifle in the database is offered, and owned means its durability is not -1.
            // The dictionary keys are used as indices into the user's arrays.
            foreach (KeyValuePair<int, RifleData> item in GameDataBase.GetInstance().rifleDatase) {
                InsertSubTabIcon(
                    item.Value,
                    (int)Common.mainUserInfo.currentRiffleIndex == item.Key,
                    !((int)Common.mainUserInfo.riffleDurability[item.Key] == -1)
                );
            }
        }
        //탄약 메뉴가 선택되어있으면
        else if (currentMainTab == MainMenuTab.Bullet) {
            // Bullets count as owned only while the user holds more than 0.
            foreach (KeyValuePair<int, BulletData> item in GameDataBase.GetInstance().bulletDatase) {
                InsertSubTabIcon(
                    item.Value,
                    (int)Common.mainUserInfo.currentBulletIndex == item.Key,
                    0 < Common.mainUserInfo.bulletCount[item.Key]
                );
            }
            
        }
        //장비 메뉴가 선택되어있으면
        else if (currentMainTab == MainMenuTab.Gear) {
            // Gear ownership is read straight from the user's boolean array.
            foreach (KeyValuePair<int, ArmData> item in GameDataBase.GetInstance().armDatase) {
                InsertSubTabIcon(
                    item.Value,
                    (int)Common.mainUserInfo.currentArmIndex == item.Key,
                    Common.mainUserInfo.arm[item.Key]
                );
            }
        }

        // After inserting, the grid is laid out, scrolled back to the start, and the default icon
        // is selected. If the filter left no icons, nothing is selected, and the detail panel
        // keeps whatever it showed before.
        itemIconGrid.repositionNow = true;
        itemIconScrollView.ResetPosition();
        if (null != subTabShowFirstItemObject) OnSelectedItem(subTabShowFirstItemObject);
    }

    /// <summary>
    /// Adds one icon to itemIconGrid unless the sub tab filters it out: Standard drops items with a
    /// gold price of 0, Premium drops those with a diamond price of 0, and Owned drops ones not
    /// held; any other sub tab keeps everything. The icon's click calls OnSelectedItem with the
    /// icon itself. With items A, B (equipped) and C, the default becomes A, then B.
    /// </summary>
    private void InsertSubTabIcon(ItemData itemData, bool isEquip, bool isHave) {
        if (SubMenuTab.Standard == currentSubTab && 0 == (int)itemData.gold) {
            return;
        }
        else if (SubMenuTab.Premium == currentSubTab && 0 == (int)itemData.dia) {
            return;
        }
        else if (SubMenuTab.Owned == currentSubTab && false == isHave) {
            return;
        }

        // The loaded prefab is only a template; NGUITools.AddChild creates the instance under the
        // grid.
        GameObject container = Common.ResourceLoad("Prefabs/UI/ItemIconContainer", FileType.prefab) as GameObject;
        ItemIconContainer itemIcon = NGUITools.AddChild(itemIconGrid.gameObject, container).GetComponent<ItemIconContainer>();
        itemIcon.SetItemIcon(itemData, isHave, isEquip);

        UIHelper.AddOnClickEventForNGUI(this, itemIcon.gameObject.GetComponent<UIButton>(), "OnSelectedItem", itemIcon.gameObject);

        // The first icon inserted becomes the default selection.
        if (0 == subTabShowFirstItemCount) {
            subTabShowFirstItemObject = itemIcon.gameObject;
        }

        // An equipped icon overrides that default and is moved to the first sibling position.
        if (isEquip) {
            itemIcon.transform.SetAsFirstSibling();
            subTabShowFirstItemObject = itemIcon.gameObject;
        }

        subTabShowFirstItemCount++;
    }

    /// <summary>
    /// 아이템 장착
    /// </summary>
    public void SetEquipItem() {
        // Equips the selected index for the current main tab. When the in-game controller object
        // exists, a bullet change also refreshes its remaining-count display. The grid is then
        // rebuilt, which re-selects the equipped icon if it passes the sub tab filter.
        Common.mainUserInfo.SetEquipItem(currentMainTab, int.Parse(nowSelectedItem.name));

        if (null != GameObject.Find("InGameControllerContainer") && MainMenuTab.Bullet == currentMainTab) {
            Common.InGameManager.RefreshBulletRemainCount();
        }

        ResetMenu();
    }

    /// <summary>
    /// 아이템 구매
    /// </summary>
    public void OnBuyItem() {
        Evledex4Unity.Instance.plusLog("EquipmentViewContainer.OnBuyItem\ncurrentMainTab== " + currentMainTab + " ,nowSelectedItemName== " + nowSelectedItem.name);

        // Purchases are refused with an OK popup while the play mode lies in the enum range
        // Multi_1 through OfflineBattle inclusive, compared by underlying value.
        if ((int)GameManager.Instance.gamePlayMode >= (int)GamePlayMode.Multi_1 && (int)GameManager.Instance.gamePlayMode <= (int)GamePlayMode.OfflineBattle) {
            PopupDialogController.Create(
                StringDatabase.GetString("UI_DialogTitleMessage"),
                StringDatabase.GetString("UI_MultiplayingItemCanNotBuyDesc"),
                PopupType.MB_OK,
                null,
                "OnConfirm",
                "OnCancel");
            return;
        }

        // When the selection left both prices at 0, they are read from the item data again, gold
        // first and diamonds only if gold is 0. An unknown tab aborts the purchase.
        if (0 == buyItemGold && 0 == buyItemCash) {
            //현재 탭이 라이플인경우
            if (MainMenuTab.Rifle == currentMainTab) {
                RifleData data = GameDataBase.GetInstance().GetRifleData(int.Parse(nowSelectedItem.name));
                if (0 < (int)data.gold) {
                    buyItemGold = (int)data.gold;
                }
                else if (0 < (int)data.dia) {
                    buyItemCash = (int)data.dia;
                }
            }
            //현재 탭이 탄약인경우
            else if (MainMenuTab.Bullet == currentMainTab) {
                BulletData data = GameDataBase.GetInstance().GetBulletData(int.Parse(nowSelectedItem.name));
                if (0 < (int)data.gold) {
                    buyItemGold = (int)data.gold;
                }
                else if (0 < (int)data.dia) {
                    buyItemCash = (int)data.dia;
                }
            }
            //현재 탭이 장비인경우
            else if (MainMenuTab.Gear == currentMainTab) {
                ArmData data = GameDataBase.GetInstance().GetArmData(int.Parse(nowSelectedItem.name));
                if (0 < (int)data.gold) {
                    buyItemGold = (int)data.gold;
                }
                else if (0 < (int)data.dia) {
                    buyItemCash = (int)data.dia;
                }
            }
            // 도움 아이템일 경우
            else if (MainMenuTab.HelpItem == currentMainTab) {
                HelpItemData data = GameDataBase.GetInstance().GetHelpItemData(int.Parse(nowSelectedItem.name));
                if (0 < (int)data.gold) {
                    buyItemGold = (int)data.gold;
                }
                else if (0 < (int)data.dia) {
                    buyItemCash = (int)data.dia;
                }
            }
            else {
                return;
            }
        }

        // A gold shortfall is checked first. If the item costs gold the player lacks, a popup
        // offers a reward video instead of buying, and its OK calls showAdGetGold.
        // chargeTargetName records the currency for OnCharge.
        if (0 < buyItemGold && buyItemGold > (int)Common.mainUserInfo.gold) {
            Evledex4Unity.Instance.plusLog("EquipmentViewContainer.OnBuyItem.buyItemGold > Common.mainUserInfo.gold");
            chargeTargetName = ShopData.ChargeType._Gold;
            //상점 호출
            PopupDialogController.Create(
                StringDatabase.GetString("UI_DialogTitleMessage"),
                "Watch Video To Get 5000 coins",
                PopupType.MB_OKCancle,
                this.gameObject,
                "showAdGetGold",
                string.Empty,
                string.Empty);
        } 
        else if (0 < buyItemCash && buyItemCash > (int)Common.mainUserInfo.cash) {
            // A diamond shortfall is handled the same way, with showAdGetCash as the OK callback.
            Evledex4Unity.Instance.plusLog("EquipmentViewContainer.OnBuyItem.buyItemCash > Common.mainUserInfo.cash");
            chargeTargetName = ShopData.ChargeType._Dia;
            //상점 호출
            PopupDialogController.Create(
                StringDatabase.GetString("UI_DialogTitleMessage"),
                "Watch Video To Get 2 diamonds",
                PopupType.MB_OKCancle,
                this.gameObject,
                "showAdGetCash",
                string.Empty,
                string.Empty);
        }
        else {
            // With enough funds, the item's localized name is inserted into the 'UI_BuyItemDesc'
            // text, and the confirm button calls BuyItem.
            string descString = string.Empty;

            if (MainMenuTab.Rifle == currentMainTab) {
                descString = string.Format(StringDatabase.GetString("RIFLE_" + int.Parse(nowSelectedItem.name)));
            } else if (MainMenuTab.Bullet == currentMainTab) {
                descString = string.Format(StringDatabase.GetString("BULLET_" + int.Parse(nowSelectedItem.name)));
            } else if (MainMenuTab.Gear == currentMainTab) {
                descString = string.Format(StringDatabase.GetString("GEAR_" + int.Parse(nowSelectedItem.name)));
            } else if (MainMenuTab.HelpItem == currentMainTab) {
                descString = string.Format(StringDatabase.GetString("HELP_" + nowSelectedItem.GetComponent<HelpItemContainer>().helpItemData.index));
            }

            PopupDialogController.Create(
                StringDatabase.GetString("UI_DialogTitleMessage"),
                string.Format(StringDatabase.GetString("UI_BuyItemDesc"), descString),
                PopupType.MB_OKCancle,
                this.gameObject,
                "BuyItem",
                "OnCancel");
        }
    }

    /// <summary>
    /// Confirm callback for a purchase. It sets isBuyItem before re-running the selection handler,
    /// so that call is not treated as a second tap. It applies the purchase through mainUserInfo
    /// and refreshes the lobby, the detail panel and, for item tabs, the icon. Help items are
    /// bought by their data index rather than by the icon name.
    /// </summary>
    public void BuyItem() {
        isBuyItem = true;
        if (MainMenuTab.HelpItem != currentMainTab) {
            Common.mainUserInfo.BuyItem(currentMainTab, int.Parse(nowSelectedItem.name));
            if (null != MainLobbyController._instance) MainLobbyController._instance.UpdateUserInfo();
            OnSelectedItem(nowSelectedItem);
            nowSelectedItem.GetComponent<ItemIconContainer>().ResetItemIcon(currentMainTab, int.Parse(nowSelectedItem.name));
        }
        else {
            Common.mainUserInfo.BuyItem(currentMainTab, (int)nowSelectedItem.GetComponent<HelpItemContainer>().helpItemData.index);
            if (null != MainLobbyController._instance) MainLobbyController._instance.UpdateUserInfo();
            OnSelectedHelpItem(nowSelectedItem);
        }

        // When the game service is connected, the loading indicator is toggled on and a cloud save
        // runs; EndCloudSave toggles it back and shows the completion popup. Otherwise the
        // completion popup appears right away.
        if (UM_ConnectionState.CONNECTED == UM_GameServiceManager.Instance.ConnectionSate) {
            SetLoading();
            GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "EndCloudSave", true);
        }
        else {
            PopupDialogController.Create(
                StringDatabase.GetString("UI_DialogTitleMessage"),
                StringDatabase.GetString("UI_BuyItemCompleteDesc"),
                PopupType.MB_OK,
                null,
                "OnConfirm",
                "OnCancel");
        }

        UpdateUserCoin();
    }

    /// <summary>
    /// 닫기 버튼을 눌렀을 호출되는 함수
    /// </summary>
    public void OnClose() {
        // Notifies the listener by method name before destroying this screen; a missing receiver
        // method is tolerated.
        closeEventListener.SendMessage(closeEventListenerFuntion, SendMessageOptions.DontRequireReceiver);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 수리 버튼을 눌렀을때 호출되는 함수
    /// </summary>
    public void OnRifleRepair() {
        // Nothing happens when the rifle has no repair currency or is already at 100 durability or
        // more.
        if (BuyType.Size == rifleRepairBuyType || 100 <= Common.mainUserInfo.riffleDurability[int.Parse(nowSelectedItem.name)]) {
            return;
        }

        // A shortfall in the chosen repair currency offers a reward video instead. Enough funds
        // lead to a confirm popup that calls RifleRepair.
        if (BuyType.Gold == rifleRepairBuyType && rifleRepairPrice > (int)Common.mainUserInfo.gold) {
            Evledex4Unity.Instance.plusLog("EquipmentViewContainer.OnRifleRepair.LakeGold");
            chargeTargetName = ShopData.ChargeType._Gold;
            //상점 호출
            PopupDialogController.Create(
                StringDatabase.GetString("UI_DialogTitleMessage"), 
                "Watch Video To Get 5000 coins",
                PopupType.MB_OKCancle,
                this.gameObject,
                "showAdGetGold",
                string.Empty, 
                string.Empty);
        }else if (BuyType.Dia == rifleRepairBuyType && rifleRepairPrice > (int)Common.mainUserInfo.cash) {
            Evledex4Unity.Instance.plusLog("EquipmentViewContainer.OnRifleRepair.LakeCash");
            chargeTargetName = ShopData.ChargeType._Dia;
            //상점 호출
            PopupDialogController.Create(
                StringDatabase.GetString("UI_DialogTitleMessage"), 
                "Watch Video To Get 2 diamonds", 
                PopupType.MB_OKCancle, 
                this.gameObject,
                "showAdGetCash", 
                string.Empty, 
                string.Empty);
        }
        else {
            PopupDialogController.Create(
                StringDatabase.GetString("UI_DialogTitleMessage"),
                StringDatabase.GetString("UI_RifleRepairBuyDesc"),
                PopupType.MB_OKCancle,
                this.gameObject,
                "RifleRepair",
                "OnCancel");
        }
    }

    public void RifleRepair() {
        // Applies the repair with the data, currency and price computed at selection time. It then
        // re-runs OnSelectedItem to refresh durability, price and buttons.
        Common.mainUserInfo.rifleRepair(repairRifleData, rifleRepairBuyType, rifleRepairPrice);
        OnSelectedItem(nowSelectedItem);
        if (null != MainLobbyController._instance) MainLobbyController._instance.UpdateUserInfo();
        PopupDialogController.Create(
                StringDatabase.GetString("UI_DialogTitleMessage"),
                StringDatabase.GetString("UI_RifleRepairBuyCompleteDesc"),
                PopupType.MB_OK,
                null,
                "OnConfirm",
                "OnCancel");

        UpdateUserCoin();
    }

    /// <summary>
    /// 오토 수리 버튼을 눌렀을때 호출되는 함수
    /// </summary>
    public void OnAutoRepair() {
        // Toggles the saved auto repair flag and its checkbox, saves, and re-selects the item so
        // the repair button's enabled state follows the new flag.
        if (Common.mainUserInfo.isAutoRepair) {
            Common.mainUserInfo.isAutoRepair = false;
            autoRepairCheckBoxUp.SetActive(false);
        }
        else {
            Common.mainUserInfo.isAutoRepair = true;
            autoRepairCheckBoxUp.SetActive(true);
        }

        Common.mainUserInfo.SaveData();
        OnSelectedItem(nowSelectedItem);
    }

    /// <summary>
    /// 화면에 출력되는 유저 캐쉬 정보 갱신
    /// </summary>
    public void UpdateUserCoin() {
        // Labels are written only while the close button is active in the hierarchy.
        if (closeButton.activeInHierarchy) {
            userCashLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.cash);
            userGoldLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.gold);
        }
    }

    public void OnSelectedHelpItemMainTab() {
        {
            // Empties the help grid the same way ResetMenu does before rebuilding it.
            int childCount = helpItemGrid.GetChildList().Count;
            for (int i = 0; i < childCount; i++) {
                GameObject item = helpItemGrid.GetChild(i).gameObject;
                helpItemGrid.RemoveChild(item.transform);
                Destroy(item);
            }
        }
        helpItemGrid.GetChildList().Clear();
        helpItemGrid.repositionNow = true;
        GameObject firstHelpItemContainer = null;

        // Creates one container per help item data entry, in list order; each click calls
        // OnSelectedHelpItem with its container.
        for (int i = 0; i < GameDataBase.GetInstance().helpItemDatase.Count; i++) {
            GameObject container = Common.ResourceLoad("Prefabs/UI/HelpItemContainer", FileType.prefab) as GameObject;
            HelpItemContainer helpItemIcon = NGUITools.AddChild(helpItemGrid.gameObject, container).GetComponent<HelpItemContainer>();
            helpItemIcon.SetHelpItemData(GameDataBase.GetInstance().helpItemDatase[i]);

            if(i == 0) {
                firstHelpItemContainer = helpItemIcon.gameObject;
            }

            UIHelper.AddOnClickEventForNGUI(this, helpItemIcon.gameObject.GetComponent<UIButton>(), "OnSelectedHelpItem", helpItemIcon.gameObject);
        }
        helpItemGrid.repositionNow = true;

        // The first help item is selected. With an empty list, the description, count and buy
        // button are hidden.
        if(null != firstHelpItemContainer) {
            OnSelectedHelpItem(firstHelpItemContainer);
        }
        else {
            helpItemDescLabel.gameObject.SetActive(false);
            HelpItemRemainCountLabel.gameObject.SetActive(false);
            helpItemBuyButton.gameObject.SetActive(false);
        }
    }

    public void OnSelectedHelpItem(GameObject selectedItem) {
        // Moves the selection outline from the previous icon to this one.
        if (null != nowSelectedItem) {
            nowSelectedItem.transform.FindChild("SelectedLine").gameObject.SetActive(false);
        }
        selectedItem.transform.FindChild("SelectedLine").gameObject.SetActive(true);

        // A second tap on the already selected help item starts a purchase when the level
        // requirement is met. Unlike the other tabs, there is no ownership test here.
        if ((null != nowSelectedItem) && (nowSelectedItem == selectedItem) && (false == isBuyItem) && (int)selectedItem.GetComponent<HelpItemContainer>().helpItemData.limitLevel <= (int)Common.mainUserInfo.level) {
            OnBuyItem();
        } else {
            isBuyItem = false;
        }

        nowSelectedItem = selectedItem;
        HelpItemContainer objectContainer = selectedItem.GetComponent<HelpItemContainer>();
        // Descriptions use the key prefix HELP_DESC_ followed by the item index.
        helpItemDescLabel.text = StringDatabase.GetString("HELP_DESC_" + objectContainer.helpItemData.index);
        // The item's prefName must parse as a HelpItemType. Zoom and DiableWind show the user's
        // stock, and other types hide the count label.
        switch (EnumUtil<HelpItemType>.Parse(objectContainer.helpItemData.prefName)) {
            case HelpItemType.Zoom:
                HelpItemRemainCountLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.zoomItemCount);
                break;
            case HelpItemType.DiableWind:
                HelpItemRemainCountLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.noWindItemCount);
                break;
            default:
                HelpItemRemainCountLabel.gameObject.SetActive(false);
                break;
        }

        // Below the level requirement, the buy button shows the level and is disabled. Otherwise
        // the gold price is used unless it is 0, in which case the diamond price is shown and
        // stored for OnBuyItem.
        if((int)Common.mainUserInfo.level < (int)objectContainer.helpItemData.limitLevel) {
            //도움 아이템 구매 제한용 레벨 마크 출력
            helpItemBuyButton.transform.FindChild("LimitedLabel").gameObject.SetActive(true);
            helpItemBuyButton.transform.FindChild("LimitedLabel").GetComponent<UILabel>().text = "LV." + objectContainer.helpItemData.limitLevel;
            //도움 아이템 구매 버튼 비활성
            helpItemBuyButton.isEnabled = false;
        }
        else {
            helpItemBuyButton.transform.FindChild("LimitedLabel").gameObject.SetActive(false);
            if(0 == (int)objectContainer.helpItemData.gold) {
                helpItemBuyButton.transform.FindChild("ItemValueLabel").GetComponent<UILabel>().text = FMUtil.FormatComma((int)objectContainer.helpItemData.dia);
                helpItemBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "cash";
                buyItemGold = 0;
                buyItemCash = (int)objectContainer.helpItemData.dia;
                //도움 아이템 구매 버튼 활성
                helpItemBuyButton.isEnabled = true;
            }
            else {
                helpItemBuyButton.transform.FindChild("ItemValueLabel").GetComponent<UILabel>().text = FMUtil.FormatComma((int)objectContainer.helpItemData.gold);
                helpItemBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "coin";
                buyItemGold = (int)objectContainer.helpItemData.gold;
                buyItemCash = 0;
                //도움 아이템 구매 버튼 활성
                helpItemBuyButton.isEnabled = true;
            }
        }
    }

    /// <summary>
    /// 충전 버튼을 눌렀을때 호출되는 함수.
    /// </summary>
    public void OnChargeButton(UIButton button) {
        //상점팝업 생성
        GameObject popupOwnerObject = Instantiate(Common.ResourceLoad("Prefabs/UI/ChargeShopContainer", FileType.prefab), Vector3.zero, Quaternion.identity, centerPopupAttachUI.transform) as GameObject;
        // The shop popup is created under centerPopupAttachUI at 0.935 scale. The pressed button's
        // name must be a ChargeType name, and the shop is given UpdateUserCoin on this object as
        // its callback.
        popupOwnerObject.transform.localScale = new Vector3(0.935f, 0.935f, 1);
        popupOwnerObject.transform.localPosition = Vector3.zero;
        popupOwnerObject.GetComponent<ChargeShopContainer>().SetShopData(EnumUtil<ShopData.ChargeType>.Parse(button.name), this.gameObject, "UpdateUserCoin");
    }

    public void OnCharge() {
        // Opens the shop on the currency recorded by the last shortfall. It goes through the lobby
        // when the lobby exists, passing a new GameObject named after the charge type; otherwise
        // it builds a local popup the same way OnChargeButton does.
        if(null != MainLobbyController._instance) {
            MainLobbyController._instance.OnChargeButton(new GameObject(chargeTargetName.ToString()));
        }
        else {
            //상점팝업 생성
            GameObject popupOwnerObject = Instantiate(Common.ResourceLoad("Prefabs/UI/ChargeShopContainer", FileType.prefab), Vector3.zero, Quaternion.identity, centerPopupAttachUI.transform) as GameObject;
            popupOwnerObject.transform.localScale = new Vector3(0.935f, 0.935f, 1);
            popupOwnerObject.transform.localPosition = Vector3.zero;
            popupOwnerObject.GetComponent<ChargeShopContainer>().SetShopData(chargeTargetName, this.gameObject, "UpdateUserCoin");
        }
    }

    public void SetLoading() {
        // Toggles the loading indicator, through the lobby if present, otherwise by flipping the
        // in-game loading panel. Each call reverses the previous one, so BuyItem and EndCloudSave
        // must call it in pairs.
        if(null != MainLobbyController._instance) {
            MainLobbyController._instance.SetLoading();
        }
        else {
            if (Common.InGameManager.loadingTopPanel.activeInHierarchy) {
                Common.InGameManager.loadingTopPanel.SetActive(false);
            }
            else {
                Common.InGameManager.loadingTopPanel.SetActive(true);
            }
        }
    }

    public void EndCloudSave(string endCloudSaveResultDesc) {
        // Called by the cloud save with a result text. It turns the loading indicator back off and
        // appends that text on a new line under the completion message.
        SetLoading();
        PopupDialogController.Create(
            StringDatabase.GetString("UI_DialogTitleMessage"),
            StringDatabase.GetString("UI_BuyItemCompleteDesc") + " \n" + endCloudSaveResultDesc,
            PopupType.MB_OK,
            null,
            "OnConfirm",
            "OnCancel");
    }

    public void OnAdCallbackGold() {
        // Reward video callback: passes 5000 to SetUserGold, then refreshes any open charge shop,
        // the lobby and this screen's labels. It then shows a reward popup whose OK calls
        // RewardAdsEndBGMCheck on this object.
        Common.mainUserInfo.SetUserGold(5000, "ShowGoldRewardVideo");
        if (FindObjectOfType<ChargeShopContainer>() != null)
        {
            FindObjectOfType<ChargeShopContainer>().UpdateUserCoin();
        }
        else
        {
            Evledex4Unity.Instance.plusLog("ChargeShopContainer==NULL");
        }
        if (null != MainLobbyController._instance) MainLobbyController._instance.UpdateUserInfo();
        UpdateUserCoin();
        UpdateUserCoin();
        PopupDialogController.Create(
            StringDatabase.GetString("UI_AdRewardSuccessTitle"), 
            "You obtained 5000 coins",
            PopupType.MB_OK,
            this.gameObject,
            "RewardAdsEndBGMCheck");
    }

    public void OnAdCallbackCash() {
        // Same flow for diamonds, passing 2 to SetUserCash.
        Common.mainUserInfo.SetUserCash(2, "ShowGoldRewardVideo");
        if (FindObjectOfType<ChargeShopContainer>() != null)
        {
            FindObjectOfType<ChargeShopContainer>().UpdateUserCoin();
        }
        else
        {
            Evledex4Unity.Instance.plusLog("ChargeShopContainer==NULL");
        }
        if (null != MainLobbyController._instance) MainLobbyController._instance.UpdateUserInfo();
        UpdateUserCoin();
        PopupDialogController.Create(
            StringDatabase.GetString("UI_AdRewardSuccessTitle"),
            "You obtained 2 diamonds",
            PopupType.MB_OK,
            this.gameObject,
            "RewardAdsEndBGMCheck");
    }

    public void showAdGetGold() {
        // Requests a reward video and registers OnAdCallbackGold as its reward callback.
        Evledex4Unity.Instance.ShowVideoAd("14");
        AdVedioCallBack.Instance.SetCallback(OnAdCallbackGold);
    }

    public void showAdGetCash() {
        // Requests a reward video and registers OnAdCallbackCash as its reward callback.
        Evledex4Unity.Instance.ShowVideoAd("14");
        AdVedioCallBack.Instance.SetCallback(OnAdCallbackCash);
    }
}
