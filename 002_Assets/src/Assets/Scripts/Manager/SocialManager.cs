/*
 * Tracks the game's platform achievements and leaderboards through Ultimate Mobile's game service
 * and reports progress from the main user's data. A lazily created singleton subscribes to the
 * achievements-loaded event when it wakes. Initialize builds the achievement table keyed by
 * achievement id and registers every achievement and leaderboard with the Ultimate Mobile
 * settings. The first successful achievements load marks entries already finished on the service.
 * UpdateAchievementDatas and UpdateLeaderBoard then check user progress and push unlocks or
 * scores, and only while connected. Initialize must run before either update or the load event,
 * because all three walk or use the table it creates.
 */
using SA.Common.Pattern;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class SocialManager : MonoBehaviour
{
    /// <summary>
    /// One achievement definition plus its completion flag; UpdateDataValue compares completeValue
    /// with the user statistic that achievementType selects.
    /// </summary>
    public class SocialAchievementData
    {
        /// <summary>
        /// Every entry built in Initialize passes the same string as both dictionary key and
        /// achievementId, and the same string for iOSId and androidId.
        /// </summary>
        public SocialAchievementData(SocialAchievementType achievementType, string achievementId, string iOSId, string androidId, int completeValue)
        {
            this.achievementType = achievementType;

            this.achievementId = achievementId;
            this.iOSId = iOSId;
            this.androidId = androidId;

            this.completeValue = completeValue;
        }

        /// <summary>
        /// Defaults to the Size sentinel until the constructor sets it; an entry left as Size
        /// matches no case in UpdateDataValue and never unlocks.
        /// </summary>
        public SocialAchievementType achievementType = SocialAchievementType.Size;

        public string achievementId;
        public string iOSId;
        public string androidId;

        /// <summary>
        /// Threshold compared with &gt;=, so reaching the value exactly unlocks; FirstMissShot
        /// entries ignore it and are built with 0.
        /// </summary>
        public int completeValue;

        /// <summary>
        /// Once true, UpdateDataValue returns at once, so each entry asks the service to unlock at
        /// most once per instance. It is also set from the service's stored progress in
        /// ActionLoadAchievementsInfo.
        /// </summary>
        public bool isComplete = false;

        /// <summary>
        /// Reads the current statistic from Common.mainUserInfo and, if the threshold is met, marks
        /// the entry complete and unlocks it on the service. A miss leaves isComplete false, so the
        /// next call checks again.
        /// </summary>
        public void UpdateDataValue()
        {
            if (isComplete)
                return;

            // With no main user loaded, nothing is checked and the entry stays incomplete for a
            // later call.
            UserInfo userInfo = Common.mainUserInfo;

            if (userInfo == null)
                return;

            bool isUnlock = false;

            // Counter used only by the three medal cases; it starts at zero on every call because
            // the medal array is recounted in full.
            int unlockValue = 0;

            switch (achievementType)
            {
                case SocialAchievementType.Level:
                    // Example: level 25 meets the Level10 and Level20 entries but not Level30.
                    if ((int)userInfo.level >= completeValue)
                    {
                        isUnlock = true;
                        break;
                    }

                    break;

                case SocialAchievementType.StageClear:
                    if ((int)userInfo.currentStageIndex >= completeValue)
                    {
                        isUnlock = true;
                        break;
                    }

                    break;

                case SocialAchievementType.BronzeMedal:
                    // Counts stages holding a bronze medal or better: bronze, silver and gold all
                    // add one. Example: medals {Bronze, Gold, any other value} give 2 here, 1 for
                    // SilverMedal and 1 for GoldMedal.
                    for (int k = 0; k < userInfo.currentMedalTypes.Length; k++)
                    {
                        if (userInfo.currentMedalTypes[k] == MedalType.BronzeMedal)
                            unlockValue++;

                        else if (userInfo.currentMedalTypes[k] == MedalType.SilverMedal)
                            unlockValue++;

                        else if (userInfo.currentMedalTypes[k] == MedalType.GoldMedal)
                            unlockValue++;
                    }

                    if (unlockValue >= completeValue)
                    {
                        isUnlock = true;
                        break;
                    }

                    break;

                case SocialAchievementType.SilverMedal:
                    // Silver and gold each count, so a gold medal moves the bronze, silver and
                    // gold achievements forward together.
                    for (int k = 0; k < userInfo.currentMedalTypes.Length; k++)
                    {
                        if (userInfo.currentMedalTypes[k] == MedalType.SilverMedal)
                            unlockValue++;

                        else if (userInfo.currentMedalTypes[k] == MedalType.GoldMedal)
                            unlockValue++;
                    }

                    if (unlockValue >= completeValue)
                    {
                        isUnlock = true;
                        break;
                    }

                    break;

                case SocialAchievementType.GoldMedal:
                    // Only gold medals count toward the gold achievements.
                    for (int k = 0; k < userInfo.currentMedalTypes.Length; k++)
                    {
                        if (userInfo.currentMedalTypes[k] == MedalType.GoldMedal)
                            unlockValue++;
                    }

                    if (unlockValue >= completeValue)
                    {
                        isUnlock = true;
                        break;
                    }

                    break;

                case SocialAchievementType.FirstStagePoint:
                    if ((int)userInfo.firstStagePoint >= completeValue)
                    {
                        isUnlock = true;
                        break;
                    }

                    break;

                case SocialAchievementType.FirstMissShot:
                    // Unlocks as soon as the user's firstMissShot flag is true; completeValue
                    // plays no part.
                    if (userInfo.firstMissShot == true)
                    {
                        isUnlock = true;
                        break;
                    }

                    break;
            }

            // isComplete is set before the service call, so this entry is not unlocked again by
            // later update calls.
            if (isUnlock)
            {
                isComplete = true;
                UM_GameServiceManager.Instance.UnlockAchievement(achievementId);
            }
        }
    }

    /// <summary>
    /// Kinds of progress an achievement can track; each value has its own case in UpdateDataValue.
    /// </summary>
    public enum SocialAchievementType
    {
        Level = 0,
        StageClear,

        BronzeMedal,
        SilverMedal,
        GoldMedal,
        FirstStagePoint,
        FirstMissShot,

        /// <summary>
        /// Sentinel after the seven real kinds, used as the unset default of achievementType.
        /// </summary>
        Size,
    };

    /// <summary>
    /// Filled only by the Instance getter.
    /// </summary>
    private static SocialManager _instance = null;

    /// <summary>
    /// On first access creates a GameObject named SocialManager, adds this component (its Awake
    /// runs and subscribes to the load event) and keeps it across scene loads.
    /// </summary>
    public static SocialManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject me = new GameObject("SocialManager");
                _instance = me.AddComponent<SocialManager>();
                DontDestroyOnLoad(me);
            }

            return _instance;
        }
    }

    /// <summary>
    /// Subscribes at creation so a load result that arrives after Initialize can sync completion
    /// flags.
    /// </summary>
    private void Awake()
    {
        UM_GameServiceManager.ActionAchievementsInfoLoaded += ActionLoadAchievementsInfo;
    }

    /// <summary>
    /// Rebuilds the achievement table from scratch, so a second call drops any isComplete flags
    /// already set. Dictionary.Add throws if a key repeats, so each new entry needs a unique id.
    /// The Ultimate Mobile achievement and leaderboard lists are cleared before refilling, so they
    /// hold only what this method adds.
    /// </summary>
    public void Initialize()
    {
        // Social Achievement Data 생성
        socialAchievementDatas = new Dictionary<string, SocialAchievementData>();

        // Level
        socialAchievementDatas.Add("Level10", new SocialAchievementData(SocialAchievementType.Level,
            "Level10", "ACHIEVEMENT_ID_LEVEL10", "ACHIEVEMENT_ID_LEVEL10", 10));
        // Thresholds rise in steps of ten; a single UpdateAchievementDatas call can unlock several
        // tiers at once.
        socialAchievementDatas.Add("Level20", new SocialAchievementData(SocialAchievementType.Level,
            "Level20", "ACHIEVEMENT_ID_LEVEL20", "ACHIEVEMENT_ID_LEVEL20", 20));
        socialAchievementDatas.Add("Level30", new SocialAchievementData(SocialAchievementType.Level,
            "Level30", "ACHIEVEMENT_ID_LEVEL30", "ACHIEVEMENT_ID_LEVEL30", 30));
        socialAchievementDatas.Add("Level40", new SocialAchievementData(SocialAchievementType.Level,
              "Level40", "ACHIEVEMENT_ID_LEVEL40", "ACHIEVEMENT_ID_LEVEL40", 40));
        socialAchievementDatas.Add("Level50", new SocialAchievementData(SocialAchievementType.Level,
            "Level50", "ACHIEVEMENT_ID_LEVEL50", "ACHIEVEMENT_ID_LEVEL50", 50));
        socialAchievementDatas.Add("Level60", new SocialAchievementData(SocialAchievementType.Level,
            "Level60", "ACHIEVEMENT_ID_LEVEL60", "ACHIEVEMENT_ID_LEVEL60", 60));
        socialAchievementDatas.Add("Level70", new SocialAchievementData(SocialAchievementType.Level,
            "Level70", "ACHIEVEMENT_ID_LEVEL70", "ACHIEVEMENT_ID_LEVEL70", 70));
        socialAchievementDatas.Add("Level80", new SocialAchievementData(SocialAchievementType.Level,
            "Level80", "ACHIEVEMENT_ID_LEVEL80", "ACHIEVEMENT_ID_LEVEL80", 80));

        // Stage Clear
        socialAchievementDatas.Add("StageClear100", new SocialAchievementData(SocialAchievementType.StageClear,
            "StageClear100", "ACHIEVEMENT_ID_STAGECLEAR100", "ACHIEVEMENT_ID_STAGECLEAR100", 100));
        socialAchievementDatas.Add("StageClear200", new SocialAchievementData(SocialAchievementType.StageClear,
            "StageClear200", "ACHIEVEMENT_ID_STAGECLEAR200", "ACHIEVEMENT_ID_STAGECLEAR200", 200));
        socialAchievementDatas.Add("StageClear300", new SocialAchievementData(SocialAchievementType.StageClear,
            "StageClear300", "ACHIEVEMENT_ID_STAGECLEAR300", "ACHIEVEMENT_ID_STAGECLEAR300", 300));

        // Bronze Medal
        socialAchievementDatas.Add("BronzeMedal1", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal1", "ACHIEVEMENT_ID_BRONZEMEDAL1", "ACHIEVEMENT_ID_BRONZEMEDAL1", 1));
        socialAchievementDatas.Add("BronzeMedal10", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal10", "ACHIEVEMENT_ID_BRONZEMEDAL10", "ACHIEVEMENT_ID_BRONZEMEDAL10", 10));
        socialAchievementDatas.Add("BronzeMedal20", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal20", "ACHIEVEMENT_ID_BRONZEMEDAL20", "ACHIEVEMENT_ID_BRONZEMEDAL20", 20));
        socialAchievementDatas.Add("BronzeMedal50", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal50", "ACHIEVEMENT_ID_BRONZEMEDAL50", "ACHIEVEMENT_ID_BRONZEMEDAL50", 50));
        socialAchievementDatas.Add("BronzeMedal80", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal80", "ACHIEVEMENT_ID_BRONZEMEDAL80", "ACHIEVEMENT_ID_BRONZEMEDAL80", 80));
        socialAchievementDatas.Add("BronzeMedal100", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal100", "ACHIEVEMENT_ID_BRONZEMEDAL100", "ACHIEVEMENT_ID_BRONZEMEDAL100", 100));
        socialAchievementDatas.Add("BronzeMedal150", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal150", "ACHIEVEMENT_ID_BRONZEMEDAL150", "ACHIEVEMENT_ID_BRONZEMEDAL150", 150));
        socialAchievementDatas.Add("BronzeMedal200", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal200", "ACHIEVEMENT_ID_BRONZEMEDAL200", "ACHIEVEMENT_ID_BRONZEMEDAL200", 200));
        socialAchievementDatas.Add("BronzeMedal250", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal250", "ACHIEVEMENT_ID_BRONZEMEDAL250", "ACHIEVEMENT_ID_BRONZEMEDAL250", 250));
        socialAchievementDatas.Add("BronzeMedal300", new SocialAchievementData(SocialAchievementType.BronzeMedal,
            "BronzeMedal300", "ACHIEVEMENT_ID_BRONZEMEDAL300", "ACHIEVEMENT_ID_BRONZEMEDAL300", 300));

        // Silver Medal
        socialAchievementDatas.Add("SilverMedal1", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal1", "ACHIEVEMENT_ID_SILVERMEDAL1", "ACHIEVEMENT_ID_SILVERMEDAL1", 1));
        socialAchievementDatas.Add("SilverMedal10", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal10", "ACHIEVEMENT_ID_SILVERMEDAL10", "ACHIEVEMENT_ID_SILVERMEDAL10", 10));
        socialAchievementDatas.Add("SilverMedal20", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal20", "ACHIEVEMENT_ID_SILVERMEDAL20", "ACHIEVEMENT_ID_SILVERMEDAL20", 20));
        socialAchievementDatas.Add("SilverMedal50", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal50", "ACHIEVEMENT_ID_SILVERMEDAL50", "ACHIEVEMENT_ID_SILVERMEDAL50", 50));
        socialAchievementDatas.Add("SilverMedal80", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal80", "ACHIEVEMENT_ID_SILVERMEDAL80", "ACHIEVEMENT_ID_SILVERMEDAL80", 80));
        socialAchievementDatas.Add("SilverMedal100", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal100", "ACHIEVEMENT_ID_SILVERMEDAL100", "ACHIEVEMENT_ID_SILVERMEDAL100", 100));
        socialAchievementDatas.Add("SilverMedal150", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal150", "ACHIEVEMENT_ID_SILVERMEDAL150", "ACHIEVEMENT_ID_SILVERMEDAL150", 150));
        socialAchievementDatas.Add("SilverMedal200", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal200", "ACHIEVEMENT_ID_SILVERMEDAL200", "ACHIEVEMENT_ID_SILVERMEDAL200", 200));
        socialAchievementDatas.Add("SilverMedal250", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal250", "ACHIEVEMENT_ID_SILVERMEDAL250", "ACHIEVEMENT_ID_SILVERMEDAL250", 250));
        socialAchievementDatas.Add("SilverMedal300", new SocialAchievementData(SocialAchievementType.SilverMedal,
            "SilverMedal300", "ACHIEVEMENT_ID_SILVERMEDAL300", "ACHIEVEMENT_ID_SILVERMEDAL300", 300));

        // Gold Medal
        socialAchievementDatas.Add("GoldMedal1", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal1", "ACHIEVEMENT_ID_GOLDMEDAL1", "ACHIEVEMENT_ID_GOLDMEDAL1", 1));
        socialAchievementDatas.Add("GoldMedal10", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal10", "ACHIEVEMENT_ID_GOLDMEDAL10", "ACHIEVEMENT_ID_GOLDMEDAL10", 10));
        socialAchievementDatas.Add("GoldMedal20", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal20", "ACHIEVEMENT_ID_GOLDMEDAL20", "ACHIEVEMENT_ID_GOLDMEDAL20", 20));
        socialAchievementDatas.Add("GoldMedal50", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal50", "ACHIEVEMENT_ID_GOLDMEDAL50", "ACHIEVEMENT_ID_GOLDMEDAL50", 50));
        socialAchievementDatas.Add("GoldMedal80", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal80", "ACHIEVEMENT_ID_GOLDMEDAL80", "ACHIEVEMENT_ID_GOLDMEDAL80", 80));
        socialAchievementDatas.Add("GoldMedal100", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal100", "ACHIEVEMENT_ID_GOLDMEDAL100", "ACHIEVEMENT_ID_GOLDMEDAL100", 100));
        socialAchievementDatas.Add("GoldMedal150", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal150", "ACHIEVEMENT_ID_GOLDMEDAL150", "ACHIEVEMENT_ID_GOLDMEDAL150", 150));
        socialAchievementDatas.Add("GoldMedal200", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal200", "ACHIEVEMENT_ID_GOLDMEDAL200", "ACHIEVEMENT_ID_GOLDMEDAL200", 200));
        socialAchievementDatas.Add("GoldMedal250", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal250", "ACHIEVEMENT_ID_GOLDMEDAL250", "ACHIEVEMENT_ID_GOLDMEDAL250", 250));
        socialAchievementDatas.Add("GoldMedal300", new SocialAchievementData(SocialAchievementType.GoldMedal,
            "GoldMedal300", "ACHIEVEMENT_ID_GOLDMEDAL300", "ACHIEVEMENT_ID_GOLDMEDAL300", 300));

        // Stage Point
        socialAchievementDatas.Add("FirstStagePoint10", new SocialAchievementData(SocialAchievementType.FirstStagePoint,
            "FirstStagePoint10", "ACHIEVEMENT_ID_FIRSTSTAGEPOINT10", "ACHIEVEMENT_ID_FIRSTSTAGEPOINT10", 10));

        // First Miss Shot
        socialAchievementDatas.Add("FirstMissShot", new SocialAchievementData(SocialAchievementType.FirstMissShot,
            "FirstMissShot", "ACHIEVEMENT_ID_FIRSTMISSSHOT", "ACHIEVEMENT_ID_FIRSTMISSSHOT", 0));

        // Ultimate Mobile 설정
        // Achievement
        UltimateMobileSettings.Instance.Achievements.Clear();

        // Registers one Ultimate Mobile achievement per table entry with the same id, which is
        // what UnlockAchievement and GetAchievementProgressInSteps look up later.
        foreach (SocialAchievementData each in socialAchievementDatas.Values)
        {
            UM_Achievement tempAchievement = new UM_Achievement();
            tempAchievement.id = each.achievementId;
            tempAchievement.IOSId = each.iOSId;
            tempAchievement.AndroidId = each.androidId;
            UltimateMobileSettings.Instance.AddAchievement(tempAchievement);
        }

        // LeaderBoard
        UltimateMobileSettings.Instance.Leaderboards.Clear();

        // Leaderboard ids registered here must match the strings UpdateLeaderBoard passes to
        // SubmitScore.
        UM_Leaderboard singleStageLeaderBoard = new UM_Leaderboard();
        singleStageLeaderBoard.id = "SingleStage";
        singleStageLeaderBoard.IOSId = "LEADERBOARD_ID_SINGLESTAGE";
        singleStageLeaderBoard.AndroidId = "LEADERBOARD_ID_SINGLESTAGE";
        UltimateMobileSettings.Instance.AddLeaderboard(singleStageLeaderBoard);

        UM_Leaderboard singleModeLeaderBoard = new UM_Leaderboard();
        singleModeLeaderBoard.id = "SingleMode";
        singleModeLeaderBoard.IOSId = "LEADERBOARD_ID_SINGLEMODE";
        singleModeLeaderBoard.AndroidId = "LEADERBOARD_ID_SINGLEMODE";
        UltimateMobileSettings.Instance.AddLeaderboard(singleModeLeaderBoard);

        UM_Leaderboard battleLeaderBoard = new UM_Leaderboard();
        battleLeaderBoard.id = "Battle";
        battleLeaderBoard.IOSId = "LEADERBOARD_ID_BATTLE";
        battleLeaderBoard.AndroidId = "LEADERBOARD_ID_BATTLE";
        UltimateMobileSettings.Instance.AddLeaderboard(battleLeaderBoard);
    }

    /// <summary>
    /// Set after the first successful sync; while true, later load results are ignored.
    /// </summary>
    public bool isAchievemnetSync = false;
    /// <summary>
    /// Handler for the service's achievements-loaded event; it copies the service's completion
    /// state into the local table so finished achievements are not sent again.
    /// </summary>
    private void ActionLoadAchievementsInfo(UM_Result result)
    {
        if (result.IsSucceeded && !isAchievemnetSync)
        {
            foreach (SocialAchievementData each in socialAchievementDatas.Values)
            {
                // An entry counts as done only when the service reports a progress of exactly 1
                // for its id; any other value sets isComplete to false.
                each.isComplete = UM_GameServiceManager.Instance.GetAchievementProgressInSteps(each.achievementId) == 1;
            }

            // A failed result leaves the flag false, so the next successful load still syncs.
            isAchievemnetSync = true;
        }
    }

    /// <summary>
    /// Keyed by achievementId; null until Initialize runs.
    /// </summary>
    private Dictionary<string, SocialAchievementData> socialAchievementDatas;

    /// <summary>
    /// Runs every entry's check against the current user data, so it is meant to follow changes to
    /// level, stage, medals or the first-stage and miss-shot values.
    /// </summary>
    public void UpdateAchievementDatas()
    {
        // With no connection no unlock is attempted, and unmet entries stay incomplete so they are
        // checked again on a later call.
        if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
            return;

        foreach(SocialAchievementData each in socialAchievementDatas.Values)
        {
            each.UpdateDataValue();
        }
    }

    /// <summary>
    /// Submits one score for the leaderboard matching the play mode, using the main user's stored
    /// totals rather than a single match result.
    /// </summary>
    public void UpdateLeaderBoard(GamePlayMode gamePlayMode)
    {
        // Offline calls send nothing; since no score is queued here, the user's totals are what
        // gets sent the next time this runs while connected.
        if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
            return;

        switch (gamePlayMode)
        {
            case GamePlayMode.Single_Stage:
                // Single-stage play reports the user's experience value, cast to int.
                UM_GameServiceManager.Instance.SubmitScore("SingleStage", (int)Common.mainUserInfo.expValue);
                break;

            case GamePlayMode.Single_Mode:
                UM_GameServiceManager.Instance.SubmitScore("SingleMode", Common.mainUserInfo.GetTotalSingleModeScore());
                break;

            // All six multiplayer modes share the Battle leaderboard and the same multiplayer
            // score.
            case GamePlayMode.Multi_1:
            case GamePlayMode.Multi_Normal:
            case GamePlayMode.Multi_Speed:
            case GamePlayMode.Multi_Bubble:
            case GamePlayMode.Multi_Orbit:
            case GamePlayMode.Multi_Ball:
                UM_GameServiceManager.Instance.SubmitScore("Battle", Common.mainUserInfo.GetMultiScore());
                break;

            // Any other play mode submits nothing.
            default:
                break;
        }
    }
}
