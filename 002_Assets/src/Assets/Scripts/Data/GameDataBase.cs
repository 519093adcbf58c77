/*
 * Holds the game's configuration and catalog tables as one lazily created shared instance, filled
 * from the JSON text asset Data/data. LoadData parses that asset once and hands it to
 * StringDatabase first, so localized titles can be resolved later in the same pass. It then copies
 * the init block into public fields and each record array into a dictionary, mostly keyed by the
 * record's index. Every table is filled with Add, so a second LoadData without Initialize in
 * between throws on the first duplicate key. The getters read those dictionaries afterwards, and
 * the ones keyed by index or type return null when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Util;

public class GameDataBase
{
	/// <summary>
	/// The single shared instance, assigned only in GetInstance when it is still null.
	/// </summary>
	private static GameDataBase _instance;

	/// <summary>
	/// These values are read from the init block in LoadData, except rewardVideoPrice, which
	/// LoadData sets to a fixed 5000.
	/// </summary>
	public int timePerRewardVideo;
	public int rewardVideoPrice;
	public int interstitialAdGameCount;
	public int noWindItemInit;
	public int zoomItemInit;

	/// <summary>
	/// LoadData fills these record tables, each keyed by the record's index field, except
	/// menuLimitedDatase, which is keyed by the integer value of its GamePlayMode type.
	/// </summary>
	public Dictionary<int, StageData> stageDatase = new Dictionary<int, StageData>();
	public Dictionary<int, SingleModeData> singleModeDatase = new Dictionary<int, SingleModeData>();
	public Dictionary<int, RifleData> rifleDatase = new Dictionary<int, RifleData>();
	public Dictionary<int, BulletData> bulletDatase = new Dictionary<int, BulletData>();
	public Dictionary<int, ArmData> armDatase = new Dictionary<int, ArmData>();
	public Dictionary<int, HelpItemData> helpItemDatase = new Dictionary<int, HelpItemData>();
	public Dictionary<int, LevelData> levelDatase = new Dictionary<int, LevelData>();
	public Dictionary<int, ShopData> shopDatase = new Dictionary<int, ShopData>();
	public Dictionary<int, MenuLimitedData> menuLimitedDatase = new Dictionary<int, MenuLimitedData>();
	public Dictionary<int, PackageData> packageDatase = new Dictionary<int, PackageData>();

	//single Mini game data
	public SingleModeData singleMiniDatase = new SingleModeData();

	/// <summary>
	/// These entries are filled in code by AddCrossMainBannerData with keys 0 to 3, not read from
	/// the JSON.
	/// </summary>
	public Dictionary<int, CrossMainBannerData> crossMainBannerDatas = new Dictionary<int, CrossMainBannerData>();
	/// <summary>
	/// This table is keyed by a round string rather than an int and is read through
	/// GetWorldCupData.
	/// </summary>
	public Dictionary<string, WorldCupData> worldCupDatase = new Dictionary<string, WorldCupData>();

	/// <summary>
	/// Store, promotion and ad-network identifiers are copied from the init block by LoadData and
	/// stay empty strings until it runs.
	/// </summary>
	public string marketUrl = string.Empty;
	public string moreGameURL = string.Empty;
	public string crossPromotionURL = string.Empty;

	public string admob_Android_Banner_Adx = string.Empty;
	public string admob_Android_Banner = string.Empty;
	public string admob_Android_Interstitial_Adx = string.Empty;
	public string admob_Android_Interstitial = string.Empty;
	public string admob_Android_Reward = string.Empty;

	public string admob_IOS_Banner_Adx = string.Empty;
	public string admob_IOS_Banner = string.Empty;
	public string admob_IOS_Interstitial_Adx = string.Empty;
	public string admob_IOS_Interstitial = string.Empty;
	public string admob_IOS_Reward = string.Empty;

	public string unityAds_Android = string.Empty;
	public string unityAds_Android_Placement = string.Empty;
	public string unityAds_IOS = string.Empty;
	public string unityAds_IOS_Placement = string.Empty;

	public string adColony_Android_AppID = string.Empty;
	public string adColony_Android_ZoneID = string.Empty;

	public string adColony_IOS_AppID = string.Empty;
	public string adColony_IOS_ZoneID = string.Empty;

	public string vungle_Android = string.Empty;
	public string vungle_IOS = string.Empty;

	public string velrovoGameID = string.Empty;
	public string velrovoGameID_URL = string.Empty;

	/// <summary>
	/// The instance is created on the first call and every later call returns the same object; its
	/// tables stay empty until LoadData runs.
	/// </summary>
	public static GameDataBase GetInstance()
	{
		if (_instance == null)
		{
			_instance = new GameDataBase();
		}

		return _instance;
	}

	//Load shared common item data.
	void LoadPubItemData(ItemData itemData, JsonData jsonData)
	{
		// Copies the fields shared by rifle, bullet, arm and help-item records. Each value is cast
		// directly, so the field must exist with the matching JSON type; for example, an int field
		// written as 1.5 makes the cast throw.
		itemData.index = (int)jsonData["index"];
		itemData.name = (string)jsonData["name"];
		itemData.prefName = (string)jsonData["prefab"];
		itemData.gold = (int)jsonData["gold"];
		itemData.dia = (int)jsonData["dia"];
		itemData.limitLevel = (int)jsonData["limitlevel"];
	}

	public void Initialize()
	{
		// The tables are emptied so the next LoadData can refill them with Add without
		// duplicate-key errors.
		stageDatase.Clear();
		singleModeDatase.Clear();
		rifleDatase.Clear();
		bulletDatase.Clear();
		armDatase.Clear();
		helpItemDatase.Clear();
		levelDatase.Clear();
		shopDatase.Clear();
		menuLimitedDatase.Clear();
		packageDatase.Clear();
		crossMainBannerDatas.Clear();

		// After this, the mini-game record stays null through the next LoadData if its
		// SingleMiniData array is empty.
		singleMiniDatase = null;
	}

	public void InitializeStringData(JsonData jsonData)
	{
		// Only a false result is logged here; exceptions thrown inside StringDatabase.Initialize
		// pass on to whoever called LoadData.
		if (false == StringDatabase.Initialize(jsonData))
		{
			Debug.LogError("Faild init StringDatabase.");
			return;
		}
		Debug.Log("Complete load StringDatabase.");
	}


	public void LoadData()
	{
		// If Data/data is missing or is not a TextAsset, the cast gives null and the .text read on
		// the next line throws. The parsed document is shared by every table below.
		TextAsset stageDataAsset = Resources.Load("Data/data") as TextAsset;
		JsonData itemJson = JsonMapper.ToObject(stageDataAsset.text);

		// Strings must be loaded before the MenuLimitedData loop, whose title and message are
		// resolved through StringDatabase.GetString; if this step ran later, those fields could
		// get the not-found placeholder.
		InitializeStringData(itemJson);

		//"init"
		marketUrl = (string)itemJson["init"]["googleStoreUrl"];
		// The URL is built by concatenation: the configured base, then the device language string
		// from Common.GetDeviceLangByAds, then a fixed screen query parameter.
		crossPromotionURL = (string)itemJson["init"]["crossPromotionURL_AOS"] + Common.GetDeviceLangByAds() + "&screen=col";
		timePerRewardVideo = (int)itemJson["init"]["timePerRewardVideo"];
		// This value is fixed in code; the init block is not consulted for it.
		rewardVideoPrice = 5000;
		interstitialAdGameCount = (int)itemJson["init"]["interstitialAdGameCount"];
		moreGameURL = (string)itemJson["init"]["moreGameURL"];

		//admob
		admob_Android_Banner_Adx = (string)itemJson["init"]["admob_Android_Banner_Adx"];
		admob_Android_Interstitial_Adx = (string)itemJson["init"]["admob_Android_Interstitial_Adx"];

		admob_Android_Banner = (string)itemJson["init"]["admob_Android_Banner"];
		admob_Android_Interstitial = (string)itemJson["init"]["admob_Android_Interstitial"];
		admob_Android_Reward = (string)itemJson["init"]["admob_Android_Reward"];

		admob_IOS_Banner_Adx = (string)itemJson["init"]["admob_IOS_Banner_Adx"];
		admob_IOS_Interstitial_Adx = (string)itemJson["init"]["admob_IOS_Interstitial_Adx"];

		admob_IOS_Banner = (string)itemJson["init"]["admob_IOS_Banner"];
		admob_IOS_Interstitial = (string)itemJson["init"]["admob_IOS_Interstitial"];
		admob_IOS_Reward = (string)itemJson["init"]["admob_IOS_Reward"];

		//unity video
		unityAds_Android = ((int)itemJson["init"]["unityAds_Android"]).ToString();
		unityAds_Android_Placement = (string)itemJson["init"]["unityAds_Android_Placement"];

		unityAds_IOS = ((int)itemJson["init"]["unityAds_IOS"]).ToString();
		unityAds_IOS_Placement = (string)itemJson["init"]["unityAds_IOS_Placement"];

		//adcolony
		adColony_Android_AppID = (string)itemJson["init"]["adColony_Android_AppID"];
		adColony_Android_ZoneID = (string)itemJson["init"]["adColony_Android_ZoneID"];

		adColony_IOS_AppID = (string)itemJson["init"]["adColony_IOS_AppID"];
		adColony_IOS_ZoneID = (string)itemJson["init"]["adColony_IOS_ZoneID"];

		//vungle
		vungle_Android = (string)itemJson["init"]["vungle_Android"];
		vungle_IOS = (string)itemJson["init"]["vungle_IOS"];

		//velrovo cross ad
		velrovoGameID = ((int)itemJson["init"]["velrovoGameID"]).ToString();
		velrovoGameID_URL = (string)itemJson["init"]["velrovoGameID_URL"];

		noWindItemInit = (int)itemJson["init"]["noWindItemInit"];
		zoomItemInit = (int)itemJson["init"]["zoomItemInit"];

		//[StageData]
		JsonData stageJsonData = itemJson["StageData"];
		// Each table loop below follows the same pattern: build one record per array element, cast
		// each field, then Add it by key. Two elements with the same key throw ArgumentException.
		for (int i = 0; i < stageJsonData.Count; ++i)
		{
			StageData newStageData = new StageData();
			JsonData json = stageJsonData[i];

			newStageData.index = (int)json["index"];
			newStageData.stageName = (string)json["name"];
			newStageData.stagePrefName = (string)json["prefab"];
			newStageData.distStart = (int)json["dist_start"];
			newStageData.distEnd = (int)json["dist_end"];
			newStageData.cradleIndex = (int)json["cradleIndex"];
			newStageData.mapSceneName = (string)json["mapname"];
			newStageData.rewardGold0 = (int)json["reward_gold0"];
			newStageData.rewardGold1 = (int)json["reward_gold1"];
			newStageData.rewardGold2 = (int)json["reward_gold2"];
			newStageData.rewardExp = (int)json["reward_exp"];
			newStageData.score0 = (int)json["score0"];
			newStageData.score1 = (int)json["score1"];
			newStageData.score2 = (int)json["score2"];
			newStageData.limitBullet = (int)json["limit_bullet"];
			newStageData.limitTime = (int)json["limit_time"];
			// Any non-zero is_rush counts as true, unlike the shop and package show flags, which
			// need exactly 1.
			newStageData.isRushMode = ((int)json["is_rush"] == 0 ? false : true);
			// Wind bounds are stored as integers in tenths and divided by 10.0f, so wind_min 25
			// becomes 2.5f.
			newStageData.windMin = (int)json["wind_min"] / 10.0f;
			newStageData.windMax = (int)json["wind_max"] / 10.0f;

			stageDatase.Add(newStageData.index, newStageData);
		}

		//[SingleModeData]
		JsonData singleModeJsonData = itemJson["SingleModeData"];
		for (int i = 0; i < singleModeJsonData.Count; ++i)
		{
			SingleModeData newStageData = new SingleModeData();
			JsonData json = singleModeJsonData[i];

			newStageData.index = (int)json["index"];
			newStageData.stagePrefName = (string)json["prefab"];
			newStageData.distStart = (int)json["dist_start"];
			newStageData.distEnd = (int)json["dist_end"];
			newStageData.mapSceneName = (string)json["mapname"];
			newStageData.limitBullet = (int)json["limit_bullet"];
			newStageData.limitTime = (int)json["limit_time"];
			newStageData.windMin = (int)json["wind_min"] / 10.0f;
			newStageData.windMax = (int)json["wind_max"] / 10.0f;
			newStageData.limitStage = (int)json["limit_stage"];

			singleModeDatase.Add(newStageData.index, newStageData);
		}

		//[SingleModeMiniData]
		JsonData singleModeJsonData2 = itemJson["SingleMiniData"];
		// Each element overwrites singleMiniDatase, so only the last entry of SingleMiniData is
		// kept.
		for (int i = 0; i < singleModeJsonData2.Count; ++i)
		{
			SingleModeData newStageData = new SingleModeData();
			JsonData json = singleModeJsonData2[i];

			newStageData.index = (int)json["index"];
			newStageData.stagePrefName = (string)json["prefab"];
			newStageData.distStart = (int)json["dist_start"];
			newStageData.distEnd = (int)json["dist_end"];
			newStageData.mapSceneName = (string)json["mapname"];
			newStageData.limitBullet = (int)json["limit_bullet"];
			newStageData.limitTime = (int)json["limit_time"];
			newStageData.windMin = (int)json["wind_min"] / 10.0f;
			newStageData.windMax = (int)json["wind_max"] / 10.0f;
			newStageData.limitStage = (int)json["limit_stage"];

			singleMiniDatase = newStageData;
		}


		//[RifleData]
		JsonData rifleJsonData = itemJson["RifleData"];
		for (int i = 0; i < rifleJsonData.Count; ++i)
		{
			RifleData rifleData = new RifleData();
			JsonData json = rifleJsonData[i];

			// The shared fields are read first, then the rifle-specific ones.
			LoadPubItemData(rifleData, json);

			rifleData.shotSoundName = (string)json["shotsoundname"];
			rifleData.durability = (int)json["durability"];
			// Power and reload speed are stored in hundredths, so power 150 becomes 1.5f.
			rifleData.power = (int)json["power"] / 100.0f;
			rifleData.reloadSpeed = (int)json["reloadspeed"] / 100.0f;
			rifleData.useDurability = (int)json["usedurability"];
			rifleData.repairDurabilityGold = (int)json["repairdurabilitygold"];
			rifleData.repairDurabilityDia = (int)json["repairdurabilitydia"];

			rifleDatase.Add(rifleData.index, rifleData);
		}

		//[BulletData]
		JsonData bulletJsonData = itemJson["BulletData"];
		for (int i = 0; i < bulletJsonData.Count; ++i)
		{
			BulletData bulletData = new BulletData();
			JsonData json = bulletJsonData[i];

			LoadPubItemData(bulletData, json);

			// Same hundredths scale as the rifle values: decwind 30 becomes 0.3f.
			bulletData.decreaseWind = (int)json["decwind"] / 100.0f;
			bulletData.power = (int)json["power"] / 100.0f;
			bulletData.count = (int)json["count"];

			bulletDatase.Add(bulletData.index, bulletData);
		}

		JsonData armJsonData = itemJson["ArmData"];
		for (int i = 0; i < armJsonData.Count; ++i)
		{
			ArmData armData = new ArmData();
			JsonData json = armJsonData[i];

			LoadPubItemData(armData, json);

			// Bonuses are stored in hundredths too: winbonus 120 becomes 1.2f.
			armData.loseBonus = (int)json["losebonus"] / 100.0f;
			armData.winBonus = (int)json["winbonus"] / 100.0f;

			armDatase.Add(armData.index, armData);
		}

		JsonData helpItemJsonData = itemJson["HelpItemData"];
		for (int i = 0; i < helpItemJsonData.Count; ++i)
		{
			HelpItemData helpItemData = new HelpItemData();
			JsonData json = helpItemJsonData[i];

			LoadPubItemData(helpItemData, json);

			helpItemData.count = (int)json["count"];

			helpItemDatase.Add(helpItemData.index, helpItemData);
		}

		JsonData levelJsonData = itemJson["LevelData"];
		for (int i = 0; i < levelJsonData.Count; ++i)
		{
			LevelData levelData = new LevelData();
			JsonData json = levelJsonData[i];

			// The JSON index is the level number. IsMaxLevel and DisplayNextExp treat the key
			// equal to Count as the top level, which holds when levels run 1, 2, ... Count with no
			// gaps.
			levelData.level = (int)json["index"];
			levelData.exp = (int)json["exp"];

			levelDatase.Add(levelData.level, levelData);
		}

		JsonData shopJsonData = itemJson["ShopData"];
		for (int i = 0; i < shopJsonData.Count; ++i)
		{
			ShopData shopData = new ShopData();
			JsonData json = shopJsonData[i];

			shopData.index = (int)json["index"];
			shopData.type = EnumUtil<ShopData.ChargeType>.Parse((string)json["type"]);
			shopData.value = (int)json["value"];
			shopData.bonus = (int)json["bonus"];
			shopData.price = (int)json["price"];
			shopData.localPrice = (string)json["localPrice"];
			// Only exactly 1 marks the item as shown; 0 or 2 both hide it.
			shopData.isShow = ((int)json["show"] == 1 ? true : false);
			shopData.itemId = (string)json["item_id"];

			shopDatase.Add(shopData.index, shopData);
		}

		// Writes the whole parsed document to the log.
		Debug.Log(itemJson.ToString());
		JsonData packageJsonData = itemJson["PackageData"];
		for (int i = 0; i < packageJsonData.Count; ++i)
		{
			PackageData packageData = new PackageData();
			JsonData json = packageJsonData[i];

			packageData.index = (int)json["index"];
			packageData.winditemvalue = (int)json["winditemvalue"];
			packageData.zoomitemvalue = (int)json["zoomitemvalue"];
			packageData.goldvalue = (int)json["goldvalue"];
			packageData.cashvalue = (int)json["cashvalue"];
			packageData.price = (int)json["price"];
			packageData.localPrice = (string)json["localPrice"];
			packageData.isShow = ((int)json["show"] == 1 ? true : false);
			packageData.itemId = (string)json["item_id"];
			packageData.purchasePossibleCount = (int)json["purchasePossibleCount"];

			packageDatase.Add(packageData.index, packageData);
		}

		JsonData limitJsonData = itemJson["MenuLimitedData"];
		for (int i = 0; i < limitJsonData.Count; ++i)
		{
			MenuLimitedData menuLimitedData = new MenuLimitedData();
			JsonData json = limitJsonData[i];

			menuLimitedData.index = (int)json["index"];
			// The type names a GamePlayMode member and also serves as the dictionary key below, so
			// two entries for the same mode throw on Add.
			menuLimitedData.type = EnumUtil<GamePlayMode>.Parse((string)json["type"]);
			menuLimitedData.level = (int)json["level"];
			// Title and message hold string keys that are resolved here through StringDatabase; an
			// unknown key stores the [STRING] placeholder.
			menuLimitedData.title = StringDatabase.GetString((string)json["title"]);
			menuLimitedData.message = StringDatabase.GetString((string)json["message"]);

			menuLimitedDatase.Add((int)menuLimitedData.type, menuLimitedData);
		}

		// Banner entries are added last and do not come from the JSON.
		AddCrossMainBannerData();

		Debug.Log("Load complete. (game data)");
	}

	public RifleData GetRifleData(int index)
	{
		RifleData rifleData;
		// A key that is present but mapped to null is treated as missing; either way the miss is
		// logged and null is returned. GetArmData, GetBulletData, GetHelpItemData and
		// GetMenuLimitedData follow the same pattern.
		if (!rifleDatase.TryGetValue(index, out rifleData) || null == rifleData)
		{
			Debug.Log("Not found rifle data. : " + index);
			return null;
		}

		return rifleData;
	}

	public ArmData GetArmData(int index)
	{
		ArmData armData;
		if (!armDatase.TryGetValue(index, out armData) || null == armData)
		{
			Debug.Log("Not found arm data. : " + index);
			return null;
		}

		return armData;
	}

	public BulletData GetBulletData(int index)
	{
		BulletData bulletData;
		if (!bulletDatase.TryGetValue(index, out bulletData) || null == bulletData)
		{
			Debug.Log("Not found bullet data. : " + index);
			return null;
		}

		return bulletData;
	}

	public HelpItemData GetHelpItemData(int index)
	{
		HelpItemData helpItemData;
		if (!helpItemDatase.TryGetValue(index, out helpItemData) || null == helpItemData)
		{
			Debug.Log("Not found helpItem data. : " + index);
			return null;
		}

		return helpItemData;
	}

	public bool IsMaxLevel(int level)
	{
		bool result = false;
		// The top level is the entry keyed by Count. With levels 1 to 50, key 50 is the cap, so
		// level 50 or above returns true. An empty table makes the indexer throw
		// KeyNotFoundException.
		if (levelDatase[levelDatase.Count].level <= level)
		{
			result = true;
		}

		return result;
	}

	public float DisplayExp(int level, int exp)
	{
		// Subtracts the current level's stored exp from the running total. With level 3 stored at
		// 100 and exp 180, this returns 80. The level must be a key in levelDatase.
		return exp - levelDatase[level].exp;
	}

	public float DisplayNextExp(int level)
	{
		// At or past the top level there is no next entry, so the span of the last step is reused.
		// With levels 1 to 50, level 50 returns exp of 50 minus exp of 49.
		if (levelDatase.Count <= level)
			return levelDatase[levelDatase.Count].exp - levelDatase[levelDatase.Count - 1].exp;

		// Otherwise this returns the span to the next level: level 3 at 100 and level 4 at 250
		// gives 150.
		return levelDatase[level + 1].exp - levelDatase[level].exp;
	}

	public MenuLimitedData GetMenuLimitedData(GamePlayMode gamePlayMode)
	{
		MenuLimitedData menuLimitedData;
		// The lookup uses the enum's integer value, matching how LoadData keyed this table.
		if (!menuLimitedDatase.TryGetValue((int)gamePlayMode, out menuLimitedData) || null == menuLimitedData)
		{
			Debug.Log("Not found helpItem data. : " + (int)gamePlayMode);
			return null;
		}

		return menuLimitedData;
	}

	public ShopData GetShopDataByItemID(string itemId)
	{
		// Walks keys 0 to Count-1 and returns the first record whose itemId matches, or null. The
		// indexer is used rather than TryGetValue, so each of those keys must exist in shopDatase.
		for (int i = 0; i < shopDatase.Count; ++i)
		{
			if (shopDatase[i].itemId == itemId)
				return shopDatase[i];
		}
		return null;
	}

	public PackageData GetPackageDataByItemID(string itemId)
	{
		// The same key-0-to-Count-1 scan is applied to packageDatase, with the same requirement
		// that those keys exist.
		for (int i = 0; i < packageDatase.Count; ++i)
		{
			if (packageDatase[i].itemId == itemId)
				return packageDatase[i];
		}
		return null;
	}

	private void AddCrossMainBannerData()
	{
		//SHOOTING KING
		CrossMainBannerData m_ShootingKing = new CrossMainBannerData();
		// Each banner gets a type, an icon name, two title lines and two store links. The keys
		// used are 0 to 3, inserted out of order, and GetCrossMainBannerData depends on them
		// because it reads keys 0 to Count-1.
		m_ShootingKing.type = CrossMainBannerType.Military;
		// The icon name is the fixed prefix plus the enum member name, so renaming a
		// CrossMainBannerType member changes which icon is looked for.
		m_ShootingKing.iconName = "cross_banner_icon_" + CrossMainBannerType.Military.ToString();
		m_ShootingKing.titleName_1 = "MILITARY";
		m_ShootingKing.titleName_2 = "SHOOTING KING";
		m_ShootingKing.market_google_url = "market://details?id=com.velrovo.mshotingking";
		m_ShootingKing.market_apple_url = "itms-apps://itunes.apple.com/app/id1356898991";
		crossMainBannerDatas.Add(0, m_ShootingKing);

		//SLING SHOT
		CrossMainBannerData m_SlingShot = new CrossMainBannerData();
		m_SlingShot.type = CrossMainBannerType.SlingShot;
		m_SlingShot.iconName = "cross_banner_icon_" + CrossMainBannerType.SlingShot.ToString();
		m_SlingShot.titleName_1 = "SLING SHOT";
		m_SlingShot.titleName_2 = "CHAMPIONSHIP";
		m_SlingShot.market_google_url = "market://details?id=com.velrovo.slingshot";
		m_SlingShot.market_apple_url = "itms-apps://itunes.apple.com/app/id1309486814";
		crossMainBannerDatas.Add(2, m_SlingShot);

		//ARCHERY BIG MATCH
		CrossMainBannerData m_Archery = new CrossMainBannerData();
		m_Archery.type = CrossMainBannerType.Archery;
		m_Archery.iconName = "cross_banner_icon_" + CrossMainBannerType.Archery.ToString();
		m_Archery.titleName_1 = "ARCHERY BIG MATCH";
		m_Archery.titleName_2 = string.Empty;
		m_Archery.market_google_url = "market://details?id=com.velrovo.archerybigm";
		m_Archery.market_apple_url = "itms-apps://itunes.apple.com/app/id1255771953";
		crossMainBannerDatas.Add(3, m_Archery);


		//ELITE SHOOTING KING
		CrossMainBannerData m_Elite = new CrossMainBannerData();
		m_Elite.type = CrossMainBannerType.ShootingKing;
		m_Elite.iconName = "cross_banner_icon_" + CrossMainBannerType.ShootingKing.ToString();
		m_Elite.titleName_1 = "SHOOTING KING";
		m_Elite.titleName_2 = string.Empty;
		m_Elite.market_google_url = "market://details?id=com.velrovo.shotingking";
		m_Elite.market_apple_url = "itms-apps://itunes.apple.com/app/id1216518974";
		crossMainBannerDatas.Add(1, m_Elite);
	}

	public WorldCupData GetWorldCupData(string roundKey)
	{
		WorldCupData worldCupData;
		// Unlike the other getters, this one has no null check: for an absent key it logs and then
		// returns the out parameter's default value.
		if (!worldCupDatase.TryGetValue(roundKey, out worldCupData))
			Debug.Log("Not found worldcup data. : " + roundKey);

		return worldCupData;
	}

	public CrossMainBannerData GetCrossMainBannerData(CrossMainBannerType type)
	{
		// Scans keys 0 to Count-1 and returns the first entry with the requested type, or null if
		// none matches.
		for (int i = 0; i < crossMainBannerDatas.Count; ++i)
		{
			if (crossMainBannerDatas[i].type == type)
			{
				return crossMainBannerDatas[i];
			}
		}

		return null;
	}
}
