/*
 * Holds one player's saved progress, with most values in obscured types so they are not kept as
 * plain numbers in memory. The record is serialized to one string under the key
 * "ArcheryChampionUserinfo" in SecurityPlayerPrefs. LoadData either builds a fresh record through
 * Init or deserializes the stored one into Common.mainUserInfo, then migrates it. Most mutators
 * change currency, equipment, experience or scores and then call SaveData, which always serializes
 * Common.mainUserInfo rather than this instance. Item stats and prices come from GameDataBase and
 * are looked up by the same indexes that address the per-item arrays here.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class UserInfo
{
	public ObscuredInt level = 1;	//레벨
    public ObscuredInt expValue = 0;	//경험치

    //보유한 개체수
    public ObscuredInt[] riffleDurability = new ObscuredInt[Common.maxItemCount];     //소총 내구도 (미보유 시 -1)
    public ObscuredInt[] bulletCount = new ObscuredInt[Common.maxItemCount];     //총알 개수
    public ObscuredBool[] arm = new ObscuredBool[Common.maxItemCount];    //방어구
    public ObscuredInt currentRiffleIndex = 0;
    public ObscuredInt currentBulletIndex = 0;
    public ObscuredInt currentArmIndex = 0;
    /// <summary>
    /// Sized from the stage table when the object is constructed, so GameDataBase must already be
    /// available; LoadData pads a stored array that is shorter than the current stage table.
    /// </summary>
    public MedalType[] currentMedalTypes = new MedalType[GameDataBase.GetInstance().stageDatase.Count];
    public ObscuredBool isAutoRepair = false;
    public ObscuredInt currentStageIndex = 0;           //현재 싱글지 스테이지

    public ObscuredInt gold = 0;        //돈
    public ObscuredInt cash = 0;

    public ObscuredInt noWindItemCount = 0;
    public ObscuredInt zoomItemCount = 0;

    public ObscuredString countryCode = "UN";   //국가코드
    public ObscuredInt firstStagePoint = 0;
    public ObscuredBool firstMissShot = false;

    /// <summary>
    /// Older int score field; LoadData and SetMultiScore move its value into
    /// battleStackPointTypeLong and reset it to 0.
    /// </summary>
    public ObscuredInt battleStackPoint = 0;
    public ObscuredLong showRewardVideoTime = 0;
    public ObscuredLong saveDate = 0;

    public ObscuredString userUUID = string.Empty;

    public ObscuredBool[] package = new ObscuredBool[Common.maxItemCount];            //패키지 구매했을 경우 체크

    public ObscuredInt[] singleModeBestScore = new ObscuredInt[Common.maxSingleModeCount];      //각 싱글 모드별 개별베스트 점수
		
	/// <summary>
	/// Long-typed multiplayer score that GetMultiScore returns and SetMultiScore adds to.
	/// </summary>
	public ObscuredLong battleStackPointTypeLong = 0;

    public ObscuredInt goldRewardVideoCheckCount = 0;   //보상 동영상 시청 횟수
    public ObscuredBool isRate = false;
    public ObscuredBool isUsedContinue_FistWindFin = false;
    public ObscuredInt stageContinueCount_Combo = 0;    //콘텐츠가 열린 스테이지의 이어하기 횟수
    public ObscuredInt stageContinueCount_ScoreBonus = 0;
    public ObscuredInt stageContinueCount_SpeedBonus = 0;
    public ObscuredInt worldcup_Normal_currentStageIndex = 0;

    /// <summary>
    /// Called only from LoadData when nothing is stored, and it writes this instance's fields;
    /// SaveData then serializes Common.mainUserInfo, so the defaults reach storage only when this
    /// object is that shared instance.
    /// </summary>
    private void Init()
    {
        noWindItemCount = GameDataBase.GetInstance().noWindItemInit;
        zoomItemCount = GameDataBase.GetInstance().zoomItemInit;
        
        for(int i = 0; i < currentMedalTypes.Length; i++)
        {
            // MedalType.Size is the same fill value LoadData uses for stages added after the save
            // was made.
            currentMedalTypes[i] = MedalType.Size;
        }

        for (int i = 0; i < Common.maxItemCount; i++)
        {
            if(i == 0)
            {
                riffleDurability[i] = 100;
                bulletCount[i] = 100;   
                arm[i] = true;
            }
            else
            {
                riffleDurability[i] = -1;
                bulletCount[i] = 0;
                arm[i] = false;
            }
        }

        userUUID = PlatformToolsManager.Instance.GetDeviceUUID();

        // Saving at once means the next LoadData finds a stored string and deserializes it instead
        // of running Init again.
        SaveData();
    }

    public void LoadData()
    {
        // An empty result means no record has been saved yet.
        string getValue = SecurityPlayerPrefs.GetString("ArcheryChampionUserinfo", string.Empty);

        if (getValue == string.Empty)
            Init();
        else
        {
            //데이터 deserialize
            Common.mainUserInfo = Serializer.Deserialize<UserInfo>(getValue);

            // The stage table has grown since the save: old medals are copied index by index and
            // the new stages are filled with MedalType.Size. For example, 3 stored medals and 5
            // stages give [m0, m1, m2, Size, Size].
            if(GameDataBase.GetInstance().stageDatase.Count > Common.mainUserInfo.currentMedalTypes.Length)
            {
                //현재 데이터 보관 후
                MedalType[] tempMedalType = new MedalType[GameDataBase.GetInstance().stageDatase.Count];
                for (int i = 0; i < tempMedalType.Length; i++)
                {
                    if (Common.mainUserInfo.currentMedalTypes.Length > i)
                    {
                        tempMedalType[i] = Common.mainUserInfo.currentMedalTypes[i];
                    }
                    else
                    {
                        tempMedalType[i] = MedalType.Size;
                    }
                }

                Common.mainUserInfo.currentMedalTypes = null;
                Common.mainUserInfo.currentMedalTypes = new MedalType[GameDataBase.GetInstance().stageDatase.Count];
                // Only this last assignment takes effect; the array allocated on the previous line
                // is replaced right away.
                Common.mainUserInfo.currentMedalTypes = tempMedalType;

                SaveData();
            }

            // Records saved without an identifier get the device UUID, once.
            if(Common.mainUserInfo.userUUID == string.Empty)
            {
                Common.mainUserInfo.userUUID = PlatformToolsManager.Instance.GetDeviceUUID();
                SaveData();
            }



            //오버레이오류 때문에 추가
            if(Common.mainUserInfo.battleStackPoint < 0)
            {
                // A negative int here is the wrapped form of a value above int.MaxValue, and these
                // steps compute 2^32 plus that value. For example, -2147483646 gives 2147483646,
                // then workInt = 1, then 2147483647 + 3 = 2147483650.
                Common.mainUserInfo.battleStackPointTypeLong = Common.mainUserInfo.battleStackPoint * -1;
                long workInt = (int.MaxValue - (int)0) - (long)Common.mainUserInfo.battleStackPointTypeLong;
                Common.mainUserInfo.battleStackPointTypeLong = int.MaxValue + (workInt + 2);
                Common.mainUserInfo.battleStackPoint = 0;
                SaveData();
            }
            else if(Common.mainUserInfo.battleStackPoint > 0)
            {
                // A positive int is moved only while the long is not already positive; otherwise
                // both values stay as they are.
                if (Common.mainUserInfo.battleStackPointTypeLong <= 0)
                {
                    Common.mainUserInfo.battleStackPointTypeLong = (int)Common.mainUserInfo.battleStackPoint;
                    Common.mainUserInfo.battleStackPoint = 0;
                    SaveData();
                }
            }
        }

        UnityEngine.Debug.Log("Load complete. (userinfo)");
    }

    public void SaveUserInfo()
    {
        SaveData();
    }

    /// <summary>
    /// Every mutator below calls this, so each change is written straight through to storage rather
    /// than in batches.
    /// </summary>
    public void SaveData()
    {
        string saveValue = Serializer.ObjectToStringSerialize(Common.mainUserInfo);   //값을 string으로 변환

        SecurityPlayerPrefs.SetString("ArcheryChampionUserinfo", saveValue);

        UnityEngine.Debug.Log("Save complete. (userinfo)");
    }

    /// <summary>
    /// The rifle's power is added only while its durability is above zero; a worn-out rifle (0) or
    /// an unowned one (-1) leaves only the bullet's power.
    /// </summary>
    public float GetAddBulletSpeed()
    {
        if (riffleDurability[currentRiffleIndex] > 0)
        {
            return GameDataBase.GetInstance().GetRifleData(currentRiffleIndex).power + GameDataBase.GetInstance().GetBulletData(currentBulletIndex).power;
        }
        else
        {
            return GameDataBase.GetInstance().GetBulletData(currentBulletIndex).power;
        }
    }

    /// <summary>
    /// A rifle with no durability left adds no reload bonus.
    /// </summary>
    public float GetAddReloadSpeed()
    {
        if (riffleDurability[currentRiffleIndex] > 0)
        {
            return GameDataBase.GetInstance().GetRifleData(currentRiffleIndex).reloadSpeed;
        }
        else
            return 0;
    }

    public float GetDecreaseWindPower()
    {
        return GameDataBase.GetInstance().GetBulletData(currentBulletIndex).decreaseWind;
    }

    public float GetDurability(int Index)
    {
            return 0;
    }

    public RifleData GetEquipRifleData()
    {
        return GameDataBase.GetInstance().GetRifleData(currentRiffleIndex);
    }

    public BulletData GetEquipBulletData()
    {
        return GameDataBase.GetInstance().GetBulletData(currentBulletIndex);
    }

    /// <summary>
    /// The balance is clamped at zero, so spending more than is held leaves 0 rather than a
    /// negative value. actionLabel and the retention type computed below do not affect what is
    /// saved.
    /// </summary>
    public void SetUserGold(int addGold, string actionLabel)
    {
        gold += addGold;

        if (gold < 0)
            gold = 0;

        GoodsRetentionType retentionType = GoodsRetentionType.Get;

        if (addGold < 0)
        {
            retentionType = GoodsRetentionType.Used;
            addGold = addGold * -1;
        }

        SaveData();
    }

    public void SetUserCash(int addCash, string actionLabel)
    {
        cash += addCash;

        if (cash < 0)
            cash = 0;

        GoodsRetentionType retentionType = GoodsRetentionType.Get;

        if (addCash < 0)
        {
            retentionType = GoodsRetentionType.Used;
            addCash = addCash * -1;
        }
        
        SaveData();
    }

    /// <summary>
    /// Grants the item, then charges its price. Gold is used when the gold price is above zero,
    /// otherwise dia, and neither balance is checked or clamped here, so gold or cash can go below
    /// zero.
    /// </summary>
    public void BuyItem(MainMenuTab mainMenuTab, int itemIndex)
    {
        RewardType type = RewardType.Size;
        string actionLabel = string.Empty;

        if (mainMenuTab == MainMenuTab.Riffle)
        {
            RifleData riffleData = GameDataBase.GetInstance().GetRifleData(itemIndex);
            if (riffleData.index == RIFFLE_DURABILITY_VALUE.TYPE.BOW_1_IDX)
            {
                // Only for this bow index, "Top_Ads_Count" is set directly in PlayerPrefs, outside
                // the serialized record.
                UnityEngine.PlayerPrefs.SetInt("Top_Ads_Count", 3);
                Evledex4Unity.Instance.showTopVideoIcon();
            }
            // Durability is reset to the table's full value, not added to, so buying an owned
            // rifle again only restores it.
            riffleDurability[itemIndex] = riffleData.durability;
            if (riffleData.gold > 0)
            {
                gold -= riffleData.gold;
                actionLabel = riffleData.gold.ToString();
                type = RewardType.Gold;
            }
            else if (riffleData.dia > 0)
            {
                cash -= riffleData.dia;
                actionLabel = riffleData.dia.ToString();
                type = RewardType.Dia;
            }
        }
        else if (mainMenuTab == MainMenuTab.Bullet)
        {
            BulletData bulletData = GameDataBase.GetInstance().GetBulletData(itemIndex);
            if (bulletData.index == BULLET_COUNT_VALUE.TYPE.BASIC)
            {
                UnityEngine.PlayerPrefs.SetInt("Top_Ads_Count", 6);
                Evledex4Unity.Instance.showTopVideoIcon();
            }
            // The bullet count is replaced by the pack size rather than added, so leftover bullets
            // of that type are lost.
            bulletCount[itemIndex] = bulletData.count;
            if (bulletData.gold > 0)
            {
                gold -= bulletData.gold;
                actionLabel = bulletData.gold.ToString();
                type = RewardType.Gold;
            }
            else if (bulletData.dia > 0)
            {
                cash -= bulletData.dia;
                actionLabel = bulletData.dia.ToString();
                type = RewardType.Dia;
            }
        }
        else if (mainMenuTab == MainMenuTab.Gear)
        {
            ArmData armData = GameDataBase.GetInstance().GetArmData(itemIndex);
            arm[itemIndex] = true;
            if (armData.gold > 0)
            {
                gold -= armData.gold;
                actionLabel = armData.gold.ToString();
                type = RewardType.Gold;
            }
            else if (armData.dia > 0)
            {
                cash -= armData.dia;
                actionLabel = armData.dia.ToString();
                type = RewardType.Dia;
            }
        }
        else if (mainMenuTab == MainMenuTab.HelpItem)
        {
            HelpItemData helpItem = GameDataBase.GetInstance().GetHelpItemData(itemIndex);
            HelpItemType helpItemType = Assets.Scripts.Util.EnumUtil<HelpItemType>.Parse(helpItem.prefName);

            if (helpItemType == HelpItemType.WindOff)
            {
                // Help items add to the current count, unlike rifles and bullets. A prefName that
                // parses to neither WindOff nor Zoom grants nothing but is still charged.
                noWindItemCount += helpItem.count;
            }
            else if (helpItemType == HelpItemType.Zoom)
            {
                zoomItemCount += helpItem.count;
            }

            if (helpItem.gold > 0)
            {
                gold -= helpItem.gold;
                actionLabel = helpItem.gold.ToString();
                type = RewardType.Gold;
            }
            else if (helpItem.dia > 0)
            {
                cash -= helpItem.dia;
                actionLabel = helpItem.dia.ToString();
                type = RewardType.Dia;
            }
        }

        // The record is saved only when a price was charged; a free item is changed in memory and
        // saved by the next SaveData call.
        if(type != RewardType.Size)
        {
            SaveData();
        }
    }

    /// <summary>
    /// Experience is cumulative and is never reset on level-up. It is compared with the next
    /// level's exp value, and at most one level is gained per call. For example, level 1 with 80
    /// exp plus 30 gives 110; if levelDatase[2].exp is 100, the result is level 2 with expValue
    /// 110.
    /// </summary>
    public bool SetUserExpIsLevelUp(int addExp)
    {
        if (GameDataBase.GetInstance().IsMaxLevel(level))
        {
            return false;
        }
        else
        {
            // At max level the exp is discarded and not stored.
            int addLevelValue = expValue + addExp;
            if (addLevelValue >= GameDataBase.GetInstance().levelDatase[level + 1].exp)
            {
                level += 1;

                expValue = addLevelValue;

                return true;
            }
            else
            {
                expValue = addLevelValue;
                return false;
            }
        }

    }

    /// <summary>
    /// Only the rifle, bullet and gear tabs change the equipped index; other tabs just trigger a
    /// save.
    /// </summary>
    public void SetEquipItem(MainMenuTab mainMenuTab, int itemIndex)
    {
        if (mainMenuTab == MainMenuTab.Riffle)
        {
            Common.mainUserInfo.currentRiffleIndex = itemIndex;
        }
        else if (mainMenuTab == MainMenuTab.Bullet)
        {
            Common.mainUserInfo.currentBulletIndex = itemIndex;
        }
        else if (mainMenuTab == MainMenuTab.Gear)
        {
            Common.mainUserInfo.currentArmIndex = itemIndex;
        }

        SaveData();
    }

    /// <summary>
    /// Index 0 (the starter rifle and bullets) is never worn down or consumed. Other rifles lose
    /// their table's useDurability per call, with durability held at zero or above, and other
    /// bullets lose one round.
    /// </summary>
    public void UpdateEquipItem()
    {
        bool IsSave = false;

        if (currentRiffleIndex > 0 && riffleDurability[currentRiffleIndex] > 0)
        {
            RifleData rifleData = GameDataBase.GetInstance().GetRifleData(currentRiffleIndex);

            riffleDurability[currentRiffleIndex] -= rifleData.useDurability;

            if (riffleDurability[currentRiffleIndex] < 0)
                riffleDurability[currentRiffleIndex] = 0;

            IsSave = true;

        }

        if (currentBulletIndex > 0 && bulletCount[currentBulletIndex] > 0)
        {
            bulletCount[currentBulletIndex] -= 1;

            IsSave = true;
        }

        if(IsSave)
            SaveData();

    }

    /// <summary>
    /// Restores full durability to the slot named by rifleData.index and deducts price by buy type
    /// without checking the balance; other buy types repair without charging.
    /// </summary>
    public void rifleRepair(RifleData rifleData, BuyType buyType, int price)
    {
        riffleDurability[rifleData.index] = rifleData.durability;
        if (buyType == BuyType.Gold)
        {
            gold -= price;
        }   
        else if (buyType == BuyType.Dia)
        {
            cash -= price;
        }  

        SaveData();
    }

    /// <summary>
    /// Runs only when auto repair is on, the equipped rifle has no durability left, and its table
    /// durability is not -1. Dia is tried before gold, the opposite order to BuyItem. When neither
    /// balance covers its price, nothing changes and the method returns false.
    /// </summary>
    public bool autoRifleRepair()
    {
        if (isAutoRepair == false || riffleDurability[currentRiffleIndex] > 0 || GameDataBase.GetInstance().GetRifleData(currentRiffleIndex).durability == -1)  
            return false;

        bool IsRepair = false;
        RifleData riffleData = GameDataBase.GetInstance().GetRifleData(currentRiffleIndex);
        // Both prices are computed from the current durability, which at this point is zero or
        // below.
        int priceDia = riffleData.GetRepairPriceDia(riffleDurability[currentRiffleIndex]);
        int priceGold = riffleData.GetRepairPriceGold(riffleDurability[currentRiffleIndex]);

        if (priceDia > 0 && cash >= priceDia)
        {
            IsRepair = true;
            cash -= priceDia;
        }
        else if (priceGold > 0 && gold >= priceGold)
        {
            IsRepair = true;
            gold -= priceGold;
        }

        if(IsRepair)
        {
            riffleDurability[currentRiffleIndex] = riffleData.durability;
            SaveData();
        }

        return IsRepair;
    }

    /// <summary>
    /// When the equipped bullet type is used up, the player falls back to index 0, which
    /// UpdateEquipItem never consumes.
    /// </summary>
    public bool ChangeDefaultBullet()
    {
        if(bulletCount[currentBulletIndex] <= 0)
        {
            currentBulletIndex = 0;

            SaveData();

            return true;
        }
        return false;
    }

    private void OnChangeCountryCodeDebug()
    {
        // Languages without a case here, and Korean, map to "KR". The code is written to this
        // instance and to the shared record, then saved.
        switch (Common.GetSystemLanguage())
        {
            case LanguageType.Korean:
                countryCode = "KR";
                Common.mainUserInfo.countryCode = countryCode;
                break;
            case LanguageType.Japanese:
                countryCode = "JP";
                Common.mainUserInfo.countryCode = countryCode;
                break;
            case LanguageType.Chinese_Traditional:
                countryCode = "TW";
                Common.mainUserInfo.countryCode = countryCode;
                break;
            case LanguageType.Spanish:
                countryCode = "ES";
                Common.mainUserInfo.countryCode = countryCode;
                break;
            case LanguageType.Portuguese:
                countryCode = "PT";
                Common.mainUserInfo.countryCode = countryCode;
                break;
            case LanguageType.Indonesian:
                countryCode = "ID";
                Common.mainUserInfo.countryCode = countryCode;
                break;
            case LanguageType.English:
                countryCode = "US";
                Common.mainUserInfo.countryCode = countryCode;
                break;
            default:
                countryCode = "KR";
                Common.mainUserInfo.countryCode = countryCode;
                break;
        }
        SaveData();
    }

    public void SetShowRewardVideoTime(System.DateTime setDateTime)
    {
        // Stored as DateTime.ToBinary, which keeps the DateTimeKind. This method and
        // SetSaveDateTime do not save; the next SaveData persists them.
        Common.mainUserInfo.showRewardVideoTime = setDateTime.ToBinary();
    }

    public System.DateTime GetShowRewardVideoTime()
    {
        // A stored value of zero or below counts as unset and returns DateTime.MinValue.
        if(Common.mainUserInfo.showRewardVideoTime <= 0)
        {
            return System.DateTime.MinValue;
        }
        else
        {
            return System.DateTime.FromBinary(Common.mainUserInfo.showRewardVideoTime);
        }
        
    }

    public void SetSaveDateTime(System.DateTime setDateTime)
    {
        Common.mainUserInfo.saveDate = setDateTime.ToBinary();
    }

    public System.DateTime GetSaveDateTime()
    {
        // Same rule as GetShowRewardVideoTime: zero or below counts as unset and returns MinValue.
        if (Common.mainUserInfo.saveDate <= 0)
        {
            return System.DateTime.MinValue;
        }
        else
        {
            return System.DateTime.FromBinary(Common.mainUserInfo.saveDate);
        }
    }

    /// <summary>
    /// Sums every single-mode best score, including modes that were never played, which stay at 0.
    /// </summary>
    public int GetTotalSingleModeScore()
    {
        int total = 0;
        foreach(ObscuredInt score in singleModeBestScore)
        {
            total += score;
        }

        return total;
    }

    /// <summary>
    /// Runs the same int-to-long migration as LoadData first, so any legacy int value is folded in
    /// before the score is added. Unlike LoadData, it does not save until the end.
    /// </summary>
    public void SetMultiScore(int score)
    {
        //오버레이오류 때문에 추가
        if (Common.mainUserInfo.battleStackPoint < 0)
        {
            Common.mainUserInfo.battleStackPointTypeLong = Common.mainUserInfo.battleStackPoint * -1;
            long workInt = (int.MaxValue - (int)0) - (long)Common.mainUserInfo.battleStackPointTypeLong;
            Common.mainUserInfo.battleStackPointTypeLong = int.MaxValue + (workInt + 2);
            Common.mainUserInfo.battleStackPoint = 0;
        }
        else if (Common.mainUserInfo.battleStackPoint > 0)
        {
            if (Common.mainUserInfo.battleStackPointTypeLong <= 0)
            {
                Common.mainUserInfo.battleStackPointTypeLong = (int)Common.mainUserInfo.battleStackPoint;
                Common.mainUserInfo.battleStackPoint = 0;
            }
        }

        Common.mainUserInfo.battleStackPointTypeLong += score;

        // Any negative total after adding the score, whether from overflow or from a negative
        // score, is set to long.MaxValue.
        if (Common.mainUserInfo.battleStackPointTypeLong < 0)
        {
            Common.mainUserInfo.battleStackPointTypeLong = long.MaxValue;
        }

        SaveData();
    }

    public long GetMultiScore()
    {
        return Common.mainUserInfo.battleStackPointTypeLong;
    }
}
